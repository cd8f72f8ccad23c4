/*
 * Button handlers for the game-complete screen: start over from the scene named Level 1, return to
 * the Main Menu scene, or quit the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameComplete : MonoBehaviour
{

    public GameObject mainCanvas;

    private void Awake()
    {
        if (!mainCanvas)
        {
            Debug.LogError("Main Canvas not assigned to MenuManager.");
        }
    }

    public void NewGame()
    {
        SceneManager.LoadScene("Level 1");
    }

    public void MainMenu()
    {
        SceneManager.LoadScene("Main Menu");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
