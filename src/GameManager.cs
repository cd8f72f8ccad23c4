/*
 * Holds per-scene game state and is reached through the static Instance. It tracks lives and shows
 * them in the UI. On a respawn it either resets every enemy and boss and moves the player to the
 * spawn point, or shows the game-over canvas. Checkpoints move the spawn point, and the remaining
 * methods switch canvases or load scenes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public int lives = 3;
    public int score;
    public int highScore;
    public Transform spawnPoint;
    public string nextLevel;

    public UIManager ui;
    public Player player;

    private List<Enemy> _enemies;
    private List<Boss> _bosses;

    private void Awake()
    {
        // The first GameManager to wake becomes Instance. A later one still runs but is never the
        // one Instance returns.
        if (!Instance)
        {
            Instance = this;
        }

        ui.SetLives(lives);
        ui.SetLevel(SceneManager.GetActiveScene().buildIndex);
    }

    private void Start()
    {
        // Enemies and bosses are gathered once, by tag, at Start. Tag lookup finds only active
        // objects, so anything inactive at that moment is never reset.
        GameObject[] enemyArray = GameObject.FindGameObjectsWithTag("Enemy");

        _enemies = new List<Enemy>();

        foreach (GameObject e in enemyArray)
        {
            // Each tagged object needs the matching component, or the list gets a null entry and
            // ResetEnemies throws.
            _enemies.Add(e.GetComponent<Enemy>());
        }

        GameObject[] bossArray = GameObject.FindGameObjectsWithTag("Boss");

        _bosses = new List<Boss>();

        foreach (GameObject e in bossArray)
        {
            _bosses.Add(e.GetComponent<Boss>());
        }
    }

    private void Update()
    {
    }

    public void RespawnPlayer(bool removeLife)
    {
        if (removeLife)
        {
            lives--;
            ui.SetLives(lives);
        }

        // Reaching zero lives still allows a respawn, and only going below zero ends the game.
        // Starting with 3 lives gives four tries.
        if (lives >= 0)
        {
            // Every enemy and boss returns to full health and its spawn point on each respawn,
            // including ones already killed.
            ResetEnemies();
            player.Respawn(spawnPoint.position);
        }
        else
        {
            GameOver();
        }
    }

    public void ResetEnemies()
    {
        foreach (Enemy enemy in _enemies)
        {
            enemy.Reset();
        }

        foreach (Boss boss in _bosses)
        {
            boss.Reset();
        }
    }

    private void GameOver()
    {
        ui.ToggleMainCanvas(false);
        ui.ToggleGameOverCanvas(true);
    }

    public void SetSpawn(Vector2 pos)
    {
        // Assigning a Vector2 here sets the spawn point's z to 0.
        spawnPoint.position = pos;
    }

    public void LevelCompleted()
    {
        ui.ToggleMainCanvas(false);
        ui.ToggleLevelCompleteCanvas(true);
    }

    public void NextLevel()
    {
        SceneManager.LoadScene(nextLevel);
    }

    public void RestartLevel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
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
