/*
 * On start, spawns one copy of each SpawnList prefab at a random integer spot (x from -10 to 9, y
 * from -5 to 4) and pushes it with a random force. Each prefab needs a Rigidbody2D.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuItemForceScript : MonoBehaviour
{
    public List<GameObject> SpawnList;

    private void Start()
    {
        foreach (var pickableObject in SpawnList)
        {
            GameObject created = Instantiate(pickableObject, new Vector2(Random.Range(-10, 10), Random.Range(-5, 5)), 
                Quaternion.identity);
            created.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-40, 40), Random.Range(-40, 40)));
        }
    }
}
