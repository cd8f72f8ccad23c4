// The engine's part: loads scene 0, then plays one typed line a step and prints the game's state.
// A line is "<frames> [Axis=value ...] [Button ...]" or "click <button name>"; '#' starts a comment.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

// These axes are zeroed before each frame line, so an axis a line does not name is released, not
// held over from the line before.
string[] axisNames = { "Horizontal", "Vertical", "HumanForm", "WolfForm" };
// A fixed seed, so the same input plays the same way each run.
UnityEngine.Random.InitState(1);
// Register first: build index 0 is the first scene registered, Main Menu.
Scenes.Register();
SceneManager.LoadScene(0);
Host.Frame();
Console.WriteLine(Status());
string line;
while (!Host.quitRequested && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Blank lines and lines whose first word starts with '#' run no frame and print no status.
    if (words.Length == 0 || words[0].StartsWith("#"))
    {
        continue;
    }
    if (words[0] == "click")
    {
        // The name is rejoined with single spaces, so "click Next Level" finds the button "Next
        // Level"; an unknown name prints a notice and no status.
        string name = string.Join(" ", words.Skip(1));
        if (!Scenes.Click(name))
        {
            Console.WriteLine("No button \"" + name + "\" on screen.");
            continue;
        }
    }
    else
    {
        foreach (string axis in axisNames)
        {
            Host.SetAxis(axis, 0f);
        }
        foreach (string word in words.Skip(1))
        {
            // Exactly one '=' makes an axis, as "Horizontal=-1"; any other word, "a=b=c" too, is a
            // button press. The invariant culture reads "0.5" alike on every machine.
            string[] pair = word.Split('=');
            if (pair.Length == 2)
            {
                Host.SetAxis(pair[0], float.Parse(pair[1], CultureInfo.InvariantCulture));
            }
            else
            {
                Host.Press(word);
            }
        }
        // The first word must be a whole number, or int.Parse throws; 0 or less runs no frame but
        // still prints the status. The loop stops early if the game quits.
        for (int i = int.Parse(words[0]); i > 0 && !Host.quitRequested; i--)
        {
            Host.Frame();
        }
    }
    Console.WriteLine(Status());
}
Console.WriteLine(Host.quitRequested ? "The game quit." : "End of input.");

static string Status()
{
    string status = FormattableString.Invariant($"t={Time.time:0.00} [{SceneManager.GetActiveScene().name}]");
    Player player = Object.FindObjectOfType<Player>();
    if (player)
    {
        UIManager ui = Object.FindObjectOfType<UIManager>();
        // Found even when inactive, so a dead enemy or boss is still reported, marked inactive,
        // instead of missing.
        Enemy enemy = Object.FindObjectOfType<Enemy>(true);
        Boss boss = Object.FindObjectOfType<Boss>(true);
        status += FormattableString.Invariant(
            $" player {(Vector2)player.transform.position} {player.form} hp {player.health:0.#} mana {player.mana:0.#}") +
            FormattableString.Invariant(
            $" | {ui.livesText.text}, {ui.levelText.text}, bars hp {ui.healthBar.localScale.x:0.00} mana {ui.manaBar.localScale.x:0.00}") +
            FormattableString.Invariant(
            $" | enemy {(Vector2)enemy.transform.position} hp {enemy.health:0.#}{(enemy.gameObject.activeSelf ? "" : " inactive")}") +
            FormattableString.Invariant(
            $" | boss {(Vector2)boss.transform.position} hp {boss.health:0.#}{(boss.gameObject.activeSelf ? "" : " inactive")}") +
            $" bombs {Object.FindObjectsOfType<Bomb>().Length}";
    }
    else
    {
        AudioSource music = Object.FindObjectOfType<MusicManager>()?.GetComponent<AudioSource>();
        status += " music " + (music ? music.clip.name : "none");
    }
    // Only active objects are found, so a hidden canvas drops out of the list; only root objects
    // named ...Canvas count.
    string[] shown = Object.FindObjectsOfType<Transform>()
        .Where(t => t.parent == null && t.gameObject.name.EndsWith("Canvas")).Select(t => t.gameObject.name).ToArray();
    return status + " | shown: " + string.Join(", ", shown);
}
