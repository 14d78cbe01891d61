using UnityEngine;

public class MusicController : MonoBehaviour
{
    /// <summary>
    /// One instance is kept across scene loads so the music keeps playing.
    /// </summary>
    private static MusicController Instance;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(Instance);
        }
        else
        {
            // The duplicate's whole object goes, so its audio does not play over the kept one.
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
