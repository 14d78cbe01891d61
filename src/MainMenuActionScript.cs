/*
 * Menu button handlers. Each one plays the click sound at the world origin, then loads a scene,
 * shows or hides the credits object, or quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuActionScript : MonoBehaviour
{
    public GameObject CreditsGameObject;
    public AudioClip ClickSound;
    
    /// <summary>
    /// The scene name comes from the button, so one handler can open any scene.
    /// </summary>
    public void NewGameButtonChangeScene(string sceneName)
    {
        AudioSource.PlayClipAtPoint(ClickSound, Vector3.zero);
        SceneManager.LoadScene(sceneName);
    }
    
    public void OpenCredits()
    {
        AudioSource.PlayClipAtPoint(ClickSound, Vector3.zero);
        CreditsGameObject.SetActive(true);
    }

    public void ExitGame()
    {
        AudioSource.PlayClipAtPoint(ClickSound, Vector3.zero);
        Application.Quit();
    }

    public void CloseCredits()
    {
        AudioSource.PlayClipAtPoint(ClickSound, Vector3.zero);
        CreditsGameObject.SetActive(false);
    }
}
