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
            // Destroy(this) removes only this component; the duplicate's GameObject and its audio
            // stay in the scene.
            Destroy(this);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
