/*
 * Plays the example's scenes through the engine stubs and checks the game's behaviour, one
 * scenario per test. Every test begins with Load, which resets the static engine state, reseeds
 * Random with 1, registers the scenes and steps one frame. Time moves only through the helpers,
 * frame by frame at the 0.02 s step, with axes and buttons set on Host between frames. Until stops
 * at a condition or at a frame budget, so a budget that runs out shows as a failed assert, not a
 * hang. The asserts read script fields, transforms, HUD texts and the clips the audio stubs
 * recorded.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job: each loads one of the example's scenes and plays it as a player would.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Seed 1, as in the example, so random picks repeat on each run.
    /// </summary>
    private static void Load(string scene)
    {
        Host.Reset();
        UnityEngine.Random.InitState(1);
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Host.Frame();
    }

    private static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Host.Frame();
        }
    }

    /// <summary>
    /// The axis is released afterwards, so the next step starts with no input on it; other axes are
    /// left as they were.
    /// </summary>
    private static void Hold(string axis, float value, int frames)
    {
        Host.SetAxis(axis, value);
        Run(frames);
        Host.SetAxis(axis, 0f);
    }

    /// <summary>
    /// done is checked before each frame, so a condition already true runs no frame, and a spent
    /// budget returns without failing.
    /// </summary>
    private static void Until(System.Func<bool> done, int frames)
    {
        for (int i = 0; i < frames && !done(); i++)
        {
            Host.Frame();
        }
    }

    private static void Press(string button, int frames = 1)
    {
        Host.Press(button);
        Run(frames);
    }

    private static T Find<T>() where T : Component
    {
        return Object.FindObjectOfType<T>();
    }

    private static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    private static Vector2 Position(Component c)
    {
        return c.transform.position;
    }

    [Fact]
    public void MenuSwitchesCanvasesLoadsLevelsAndQuits()
    {
        Load("Main Menu");
        MainMenu menu = Find<MainMenu>();
        Assert.True(Scenes.Click("Levels"));
        Assert.True(menu.levelSelectCanvas.activeSelf);
        Assert.False(menu.mainCanvas.activeSelf);
        // Play sits on the main canvas, now hidden, so no active button has that name and Click
        // returns false.
        Assert.False(Scenes.Click("Play"));
        // Both Back buttons share a name; the about canvas is hidden, so the level-select one is
        // clicked.
        Assert.True(Scenes.Click("Back"));
        Assert.True(menu.mainCanvas.activeSelf);
        Assert.False(menu.levelSelectCanvas.activeSelf);
        // A name with no canvas of its own leaves all three hidden.
        menu.ChangeMenu("Options");
        Assert.False(menu.mainCanvas.activeSelf || menu.levelSelectCanvas.activeSelf || menu.aboutCanvas.activeSelf);

        // Each of these clicks leaves the menu, so the scene is loaded again before the next one.
        Load("Main Menu");
        Scenes.Click("Play");
        Assert.Equal("Level 1", Scene());
        Load("Main Menu");
        Scenes.Click("Levels");
        Scenes.Click("Level 1");
        // The level-select button loads by index 1, which registration order gives to Level 1.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Load("Main Menu");
        Scenes.Click("Quit");
        Assert.True(Host.quitRequested);
    }

    [Fact]
    public void MusicPlaysThePlaylistInTurnAndWraps()
    {
        Load("Main Menu");
        AudioSource music = Find<MusicManager>().GetComponent<AudioSource>();
        // Theme B lasts 25 s, Theme C 30 s and Theme A 20 s.
        Run(3800);
        // 3800 frames are 76 s: Theme B plays from 0 to 25 s, C to 55, A to 75, and B starts again
        // at 75, four clips in all.
        Assert.Equal(new[] { "Theme B", "Theme C", "Theme A", "Theme B" }, music.played.Select(c => c.name));
    }

    [Fact]
    public void FirstPlayerPrefsManagerSurvivesALoadAndTheCopyGoes()
    {
        Load("Main Menu");
        PlayerPrefsManager first = Find<PlayerPrefsManager>();
        Scenes.Click("Play");
        Assert.Equal("Level 1", Scene());
        // The first manager is still alive after the load, it is the Instance, and the copy the
        // level built is gone, leaving one.
        Assert.True(first);
        Assert.Same(first, PlayerPrefsManager.Instance);
        Assert.Single(Object.FindObjectsOfType<PlayerPrefsManager>());
    }

    [Fact]
    public void EachAxisMovesThePlayerAndSetsTheFacing()
    {
        Load("Level 1");
        PlayerMovement movement = Find<PlayerMovement>();
        // 10 frames at 3 units a second are 0.6 units, past -0.4.
        Hold("Horizontal", -1f, 10);
        Assert.True(Position(movement).x < -0.4f);
        Assert.Equal(PlayerMovement.FacingDirection.Left, movement.dir);
        Assert.True(movement.IsFacingLeft());
        Hold("Vertical", 1f, 10);
        Assert.True(Position(movement).y > 0.4f);
        Assert.Equal(PlayerMovement.FacingDirection.Up, movement.dir);
        Assert.False(movement.IsFacingLeft());
        // With no input the facing stays where it was.
        Run(5);
        Assert.Equal(PlayerMovement.FacingDirection.Up, movement.dir);
        Hold("Horizontal", 1f, 20);
        Assert.True(Position(movement).x > 0.4f);
        Assert.Equal(PlayerMovement.FacingDirection.Right, movement.dir);
        // 20 frames down are 1.2 units, enough to pass below 0 from about 0.6.
        Hold("Vertical", -1f, 20);
        Assert.True(Position(movement).y < 0f);
        Assert.Equal(PlayerMovement.FacingDirection.Down, movement.dir);
    }

    [Fact]
    public void WolfFormIsFasterAndWaitsForTheTransform()
    {
        Load("Level 1");
        Player player = Find<Player>();
        Press("WolfForm");
        Assert.Equal(Player.PlayerForm.Wolf, player.form);
        Assert.Equal(player.wolfSpeedMultiplier, player.movement.speedMultiplier);
        // Just after the change the player neither moves nor bites: 20 frames held right and a
        // Fire1 leave x at 0 and the bite off.
        Hold("Horizontal", 1f, 20);
        Press("Fire1");
        Assert.Equal(0f, Position(player).x);
        Assert.False(player.wolfAttackObj.activeSelf);
        Run(10);
        Hold("Horizontal", 1f, 10);
        // Wolf speed: twice the 3 units a second of human form.
        Assert.InRange(Position(player).x, 1f, 1.3f);

        Press("HumanForm");
        Assert.Equal(Player.PlayerForm.Human, player.form);
        Assert.Equal(1f, player.movement.speedMultiplier);
        // Pressing the form already taken starts no new wait: the player moves on the very next
        // frames.
        Run(40);
        float x = Position(player).x;
        Host.Press("HumanForm");
        Hold("Horizontal", 1f, 5);
        Assert.True(Position(player).x > x);
    }

    [Fact]
    public void SpellSpendsManaAndFliesAlongTheFacingIntoTheEnemy()
    {
        Load("Level 1");
        Player player = Find<Player>();
        Enemy enemy = Find<Enemy>();
        // One frame right faces the player right; the spell costs 10 of 100 mana and appears only
        // some frames after the press.
        Hold("Horizontal", 1f, 1);
        Press("Fire1");
        Assert.Equal(90f, player.mana, 1);
        Assert.Null(Find<Projectile>());
        Run(18);
        Projectile spell = Find<Projectile>();
        Assert.Equal(10f, spell.GetComponent<Rigidbody2D>().velocity.x, 3);
        // Flying at 10 units a second, the spell reaches the enemy, takes it from 10 down to 6, is
        // gone and leaves its impact effect.
        Until(() => enemy.health < 10f, 100);
        Assert.Equal(6f, enemy.health);
        Assert.False(spell);
        Assert.Contains(Object.FindObjectsOfType<SelfDestruct>(), s => s.gameObject.name == "SpellImpact(Clone)");

        player.mana = 5f;
        // With 5 mana no spell is cast; mana comes back at 1 a second, so the 20 frames add 0.4.
        Press("Fire1", 20);
        Assert.InRange(player.mana, 5f, 6f);
        Assert.Null(Find<Projectile>());

        player.mana = 100f;
        Hold("Vertical", 1f, 1);
        Press("Fire1", 20);
        spell = Find<Projectile>();
        Assert.Equal(10f, spell.GetComponent<Rigidbody2D>().velocity.y, 3);
        // Meeting nothing, the upward spell is still there 260 frames after the press and gone by
        // 280.
        Run(240);
        Assert.True(spell);
        Run(20);
        Assert.False(spell);
    }

    [Fact]
    public void WolfBiteIsOnForTheAttackTimeAndHurtsTheEnemy()
    {
        Load("Level 1");
        Player player = Find<Player>();
        Enemy enemy = Find<Enemy>();
        // 100 frames right bring the player and the enemy chasing it into reach; the 60 frames in
        // wolf form let the change finish before the bite.
        Hold("Horizontal", 1f, 100);
        Press("WolfForm", 60);
        Press("Fire1");
        Assert.True(player.wolfAttackObj.activeSelf);
        // The bite takes 3 on the next frame, 10 down to 7, and is off again 16 frames later.
        Run(1);
        Assert.Equal(7f, enemy.health);
        Run(16);
        Assert.False(player.wolfAttackObj.activeSelf);
    }

    [Fact]
    public void ManaRegeneratesAndTheHudFollowsTheGame()
    {
        Load("Level 1");
        Player player = Find<Player>();
        UIManager ui = Find<UIManager>();
        Assert.Equal("Lives: 3", ui.livesText.text);
        Assert.Equal("Level: 1", ui.levelText.text);
        Hold("Horizontal", 1f, 1);
        Press("Fire1");
        Assert.Equal(0.9f, ui.manaBar.localScale.x, 3);
        // 100 frames are 2 s, adding 2 mana: 90 to 92, a bar of 0.92.
        Run(100);
        Assert.Equal(92f, player.mana, 1);
        Assert.Equal(0.92f, ui.manaBar.localScale.x, 3);
        // Walking on into the enemy costs 10 health, a bar of 0.9.
        Hold("Horizontal", 1f, 150);
        Assert.Equal(90f, player.health);
        Assert.Equal(0.9f, ui.healthBar.localScale.x, 3);
        // 92 plus 9 s of regeneration over the last 450 frames would be 101, so mana stops at 100.
        Run(300);
        Assert.Equal(100f, player.mana);
        Assert.Equal(1f, ui.manaBar.localScale.x);
    }

    [Fact]
    public void EnemyChasesAttacksShowsDamageAndDies()
    {
        Load("Level 1");
        Player player = Find<Player>();
        Enemy enemy = Find<Enemy>();
        Animator animator = enemy.GetComponent<Animator>();
        // The alert circle, radius 4 around x 10, first meets the player's 0.5 radius at x 5.5: 50
        // frames at 3 units a second reach only x 3, and 100 frames reach x 6.
        Hold("Horizontal", 1f, 50);
        Assert.Null(enemy.movement.target);
        Hold("Horizontal", 1f, 50);
        Assert.Same(player.transform, enemy.movement.target);
        Run(5);
        // Chasing, the enemy moves left, faces left and is drawn mirrored by a negative x scale.
        Assert.True(Position(enemy).x < 9.7f);
        Assert.True(animator.GetBool("Running"));
        Assert.Equal((int)EnemyMovement.FacingDirection.Left, animator.GetInteger("Facing"));
        Assert.True(enemy.transform.localScale.x < 0f);
        Assert.False(animator.GetBool("Attack"));
        Until(() => animator.GetBool("Attack"), 200);
        // The attack starts only once the enemy is within 1.8 units of the player.
        Assert.True(Position(player).x - Position(enemy).x > -1.8f);

        // Spells of 4 take it from 10 to 6, a bar of 0.6, then to 2 and to -2.
        Press("Fire1", 30);
        Assert.Equal(6f, enemy.health);
        Assert.Equal(0.6f, enemy.healthBar.localScale.x, 3);
        Press("Fire1", 20);
        Press("Fire1", 30);
        Assert.True(enemy.health <= 0f);
        // A hit while it dies starts no second death, and the bar stops at empty.
        enemy.DamageEnemy(4f);
        Assert.Single(Object.FindObjectsOfType<SelfDestruct>(), s => s.gameObject.name == "EnemyDeath(Clone)");
        Assert.Equal(0f, enemy.healthBar.localScale.x);
        // 25 frames are its 0.5 s death time, after which it is inactive.
        Run(25);
        Assert.False(enemy.gameObject.activeSelf);

        // The player's death brings it back whole, to stay even when it was still dying.
        player.DamagePlayer(player.health);
        Assert.True(enemy.gameObject.activeSelf);
        Assert.Equal(10f, enemy.health);
        Assert.Equal(1f, enemy.healthBar.localScale.x, 3);
        // Killed again, with the player killed at once, it comes back and is still active 30
        // frames on, past the 25 of its death.
        enemy.DamageEnemy(10f);
        player.DamagePlayer(player.health);
        Run(30);
        Assert.True(enemy.gameObject.activeSelf);
    }

    [Fact]
    public void BossChasesAttacksInTurnTossesThreeBombsAndDies()
    {
        Load("Level 1");
        Player player = Find<Player>();
        Boss boss = Find<Boss>();
        Host.SetAxis("Horizontal", 1f);
        // Walking right until the boss's alert circle at x 32, radius 6, gives it a target, then
        // stopping.
        Until(() => boss.movement.target, 600);
        Host.SetAxis("Horizontal", 0f);
        Assert.Same(player.transform, boss.movement.target);
        Run(20);
        Assert.True(Position(boss).x < 32f);
        Assert.False(boss.movement.IsFacingRight());

        AudioSource sounds = boss.GetComponent<AudioSource>();
        int bombs = 0;
        // The first frame with any bomb already shows all three.
        Until(() => (bombs = Object.FindObjectsOfType<Bomb>().Length) > 0, 500);
        Assert.Equal(3, bombs);
        // No attack starts before the previous attack's time is up (0.83 s at the least).
        int played = sounds.played.Count;
        // 250 frames are 5 s.
        Run(250);
        Assert.InRange(sounds.played.Count - played, 3, 7);

        // A long death, so an attack it could still make would show.
        boss.deathTime = 3f;
        // Five spells of 4 take its 20 health to 0; 25 frames each give a spell time to reach the
        // boss.
        for (int i = 0; i < 5; i++)
        {
            Press("Fire1", 25);
        }
        Assert.True(boss.health <= 0f);
        string[] left = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject.name).ToArray();
        Assert.Contains("BossDeath(Clone)", left);
        Assert.Contains("Loot(Clone)", left);
        // Dead, it takes no more hits, and no attack goes on while the player stays in its reach
        // (at full health, so that its last bombs don't end this life).
        player.health = player.maxHealth;
        played = sounds.played.Count;
        Vector2 fell = Position(boss);
        // A hit on a dead boss drops no second loot.
        boss.DamageBoss(4);
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.gameObject.name == "Loot(Clone)");
        Run(100);
        Assert.Equal(played, sounds.played.Count);
        Assert.Equal(fell, Position(boss));
        // 100 plus 50 frames are its 3 s death time.
        Run(50);
        Assert.False(boss.gameObject.activeSelf);

        // The player's death brings it back whole, to stay even when it was still dying.
        player.DamagePlayer(player.health);
        Assert.True(boss.gameObject.activeSelf);
        Assert.Equal(20f, boss.health);
        Assert.Equal(1f, boss.healthBar.localScale.x, 3);
        boss.DamageBoss(20);
        player.DamagePlayer(player.health);
        // 160 frames pass the 150 of the 3 s death, and the boss is still active.
        Run(160);
        Assert.True(boss.gameObject.activeSelf);

        // A boss left at its default values draws its bar as health over maxHealth.
        GameObject prefab = new GameObject("Plain Boss");
        prefab.SetActive(false);
        prefab.AddComponent<Boss>().healthBar = new GameObject("Bar").transform;
        // The copy's healthBar is the prefab's Bar object itself, since the stub copies script
        // fields as they are.
        Boss plain = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity).GetComponent<Boss>();
        plain.DamageBoss(50);
        Assert.Equal(0.5f, plain.healthBar.localScale.x, 3);
    }

    [Fact]
    public void BombStopsThenExplodesHurtingAndPushingByDistance()
    {
        Load("Level 1");
        Player player = Find<Player>();
        Enemy enemy = Find<Enemy>();
        Bomb bomb = Object.Instantiate(Find<Boss>().bombPrefab, new Vector3(5f, 3f, 0f), Quaternion.identity).GetComponent<Bomb>();
        bomb.Fire(new Vector2(0f, 1f));
        // 23 frames pass the 0.4 s, 20-frame flight; the bomb then stands still without gravity.
        Run(23);
        Rigidbody2D body = bomb.GetComponent<Rigidbody2D>();
        Assert.Equal(0f, body.velocity.magnitude);
        Assert.Equal(0f, body.gravityScale);
        Vector2 at = Position(bomb);
        // The fuse is 1.5 s give or take a tenth: 68 to 83 frames.
        Run(44);
        Assert.True(bomb);
        // Up to 20 more frames, 87 in all, reach past the latest end of the fuse.
        Until(() => !bomb, 20);
        Assert.False(bomb);
        Run(2);
        float toPlayer = (at - Vector2.zero).magnitude, toEnemy = (at - new Vector2(10f, 0f)).magnitude;
        // Damage falls off over 10 units from where the bomb lay: at most 10 to the player and 5
        // to the enemy, so a player 6 away loses 10 × 0.4 = 4.
        Assert.Equal(100f - 10f * (1f - toPlayer / 10f), player.health, 3);
        Assert.Equal(10f - 5f * (1f - toEnemy / 10f), enemy.health, 3);
        Run(1);
        // A frame later both are pushed away from the bomb, the player to the left and the enemy
        // to the right.
        Assert.True(Position(player).x < 0f);
        Assert.True(Position(enemy).x > 10f);
    }

    [Fact]
    public void DeathCostsALifeAndRespawnsUntilGameOver()
    {
        Load("Level 1");
        Player player = Find<Player>();
        Enemy enemy = Find<Enemy>();
        UIManager ui = Find<UIManager>();
        Press("WolfForm", 30);
        player.health = 1f;
        Host.SetAxis("Horizontal", 1f);
        // At 1 health, one touch of the enemy kills the player; health back at 100 marks the
        // respawn.
        Until(() => player.health == 100f, 200);
        Host.SetAxis("Horizontal", 0f);
        Assert.Equal("Lives: 2", ui.livesText.text);
        // Both foes are back where they were built, at x 10 and x 32.
        Assert.Equal(new Vector2(10f, 0f), Position(enemy));
        Assert.Equal(new Vector2(32f, 0f), Position(Find<Boss>()));
        // The player needs one more frame to stand at the spawn point, at full health and mana and
        // in human form.
        Run(1);
        Assert.Equal(Vector2.zero, Position(player));
        Assert.Equal(100f, player.health);
        Assert.Equal(100f, player.mana);
        Assert.Equal(Player.PlayerForm.Human, player.form);
        Assert.Equal(1f, player.movement.speedMultiplier);

        // With no lives left, the next death shows game over instead of a respawn.
        Find<GameManager>().lives = 0;
        player.health = 1f;
        Hold("Horizontal", 1f, 200);
        Assert.True(ui.gameOverCanvas.activeSelf);
        Assert.False(ui.mainCanvas.activeSelf);
    }

    [Fact]
    public void CheckpointMovesTheRespawnPoint()
    {
        Load("Level 1");
        Player player = Find<Player>();
        // 360 frames at 3 units a second are 21.6 units, past the checkpoint at x 20.
        Hold("Horizontal", 1f, 360);
        Assert.Equal(new Vector2(20f, 0f), Position(Find<GameManager>().spawnPoint));
        // Back into the enemy that followed.
        player.health = 1f;
        Host.SetAxis("Horizontal", -1f);
        Until(() => player.health == 100f, 200);
        Host.SetAxis("Horizontal", 0f);
        Run(1);
        Assert.Equal("Lives: 2", Find<UIManager>().livesText.text);
        // The respawn is at the checkpoint, not at the origin.
        Assert.Equal(new Vector2(20f, 0f), Position(player));
    }

    [Fact]
    public void LevelEndShowsLevelCompleteAndItsButtonsLoadScenes()
    {
        // Each button gets a fresh run of the level, since each click leaves it.
        foreach ((string button, string scene) in new[] { ("Next Level", "Game Complete"), ("Restart", "Level 1"), ("Main Menu", "Main Menu") })
        {
            Load("Level 1");
            UIManager ui = Find<UIManager>();
            Press("WolfForm", 30);
            // At wolf speed, 6 units a second, 400 frames are up to 48 units, enough to reach the
            // level end at x 45.
            Hold("Horizontal", 1f, 400);
            Assert.True(ui.levelCompleteCanvas.activeSelf);
            Assert.False(ui.mainCanvas.activeSelf);
            Assert.True(Scenes.Click(button));
            Assert.Equal(scene, Scene());
            // The level's UIManager is gone with the scene that was left.
            Assert.False(ui);
        }
    }

    [Fact]
    public void GameCompleteButtonsStartOverLeaveOrQuit()
    {
        Load("Game Complete");
        Scenes.Click("New Game");
        Assert.Equal("Level 1", Scene());
        Load("Game Complete");
        Scenes.Click("Main Menu");
        Assert.Equal("Main Menu", Scene());
        Load("Game Complete");
        Scenes.Click("Quit");
        Assert.True(Host.quitRequested);
    }
}
