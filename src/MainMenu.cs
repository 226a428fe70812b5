/*
 * Button handlers for the main menu: two load a scene named in the inspector and one quits the
 * application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    [Header("Scene Names")]
    public string startScene = "LibraryScene";
    public string howToPlayScene = "HowToPlay";

    

    public void StartGame()
    {
        Debug.Log("Menu: Start Game");
        SceneManager.LoadScene(startScene);
    }

    public void HowToPlay()
    {
        Debug.Log("Menu: How To Play");
        SceneManager.LoadScene(howToPlayScene);
    }

    public void QuitGame()
    {
        Debug.Log("Menu: Quit Game");
        // Has no effect when running inside the editor.
        Application.Quit();
    }
}
