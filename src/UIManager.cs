/*
 * Shows the player's stats and switches screens: the bars show a 0-to-1 fraction through their x
 * scale, the text fields show lives and level, and each toggle turns one canvas on or off.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour 
{
    public Text livesText;
    public Text levelText;
    public RectTransform healthBar;
    public RectTransform manaBar;

    public GameObject mainCanvas;
    public GameObject gameOverCanvas;
    public GameObject levelCompleteCanvas;


    public void SetManaPercent(float f)
    {
        manaBar.localScale = new Vector3(f, healthBar.localScale.y, healthBar.localScale.z);
    }
    public void SetHealthPercent(float f)
    {
        // Only the x scale changes; a value of 0.5 draws the bar at half its full width.
        healthBar.localScale = new Vector3(f, healthBar.localScale.y, healthBar.localScale.z);
    }

    public void SetLives(int n)
    {
        livesText.text = "Lives: " + n;
    }

    public void SetLevel(int n)
    {
        levelText.text = "Level: " + n;
    }

    public void ToggleMainCanvas(bool show)
    {
        mainCanvas.SetActive(show);
    }

    public void ToggleGameOverCanvas(bool show)
    {
        gameOverCanvas.SetActive(show);
    }

    public void ToggleLevelCompleteCanvas(bool show)
    {
        levelCompleteCanvas.SetActive(show);
    }


}
