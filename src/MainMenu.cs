/*
 * Runs the main menu. It shows one of three canvases at a time and loads scenes by name or build
 * index. ChangeMenu hides the canvas named in _menu, shows the requested one and records it, so
 * its argument should be Main, LevelSelect or About.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public static MainMenu Instance;

    public enum MenuScreen
    {
        Main,
        LevelSelect,
        About
    };

    public GameObject mainCanvas;
    public GameObject levelSelectCanvas;
    public GameObject aboutCanvas;
    /// <summary>
    /// This must name the canvas that is active when the scene opens, since ChangeMenu hides
    /// whichever canvas this names.
    /// </summary>
    private string _menu = "Main";

    private void Awake()
    {
        if (!mainCanvas)
        {
            Debug.LogError("Main Canvas not assigned to MenuManager.");
        }

        if (!levelSelectCanvas)
        {
            Debug.LogError("Main Canvas not assigned to MenuManager.");
        }

        if (!aboutCanvas)
        {
            Debug.LogError("Main Canvas not assigned to MenuManager.");
        }

        // The first MainMenu to wake becomes Instance, and later ones do not replace it.
        if (!Instance)
        {
            Instance = this;
        }
    }

    public void ChangeMenu(string newMenu)
    {
        // An unknown newMenu hides the current canvas and shows none. It is still stored, so the
        // next call hides nothing.
        switch (_menu)
        {
            case "Main":
                mainCanvas.SetActive(false);
                break;
            case "LevelSelect":
                levelSelectCanvas.SetActive(false);
                break;
            case "About":
                aboutCanvas.SetActive(false);
                break;
        }

        switch (newMenu)
        {
            case "Main":
                mainCanvas.SetActive(true);
                break;
            case "LevelSelect":
                levelSelectCanvas.SetActive(true);
                break;
            case "About":
                aboutCanvas.SetActive(true);
                break;
        }

        _menu = newMenu;
    }

    public void LoadLevel(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }

    /// <summary>
    /// Loads by build index instead of name, where 0 is the first scene in the build list.
    /// </summary>
    public void LoadLevel(int levelNo)
    {
        SceneManager.LoadScene(levelNo);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
