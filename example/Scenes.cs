/*
 * Builds the game's three scenes in code and registers each builder with Host under its scene
 * name, in the order that fixes their build indices. Each builder makes plain objects, adds the
 * game's scripts and fills their fields and button listeners directly, the way a saved scene would
 * arrive wired. The helpers at the end each return the object they were given, so calls nest, as
 * in Circle(Body(Make(...))), to build one object in steps. Prefabs are inactive objects left in
 * the scene for scripts to copy, and Click is how the example and the tests press a button.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.Effects;

/// <summary>
/// Builds each scene's objects in code, as the engine would load them, wired as the inspector
/// would. No art: every object is a blank placeholder and every clip a silent one.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Registration order gives the build indices Main Menu 0, Level 1 1 and Game Complete 2, which
    /// loads by index rely on.
    /// </summary>
    public static void Register()
    {
        Host.AddScene("Main Menu", MainMenuScene);
        Host.AddScene("Level 1", Level1);
        Host.AddScene("Game Complete", GameCompleteScene);
    }

    /// <summary>
    /// Clicks the button of that name if its canvas is shown, during one frame.
    /// </summary>
    public static bool Click(string name)
    {
        // Inactive objects are skipped, so a button under a hidden canvas is not found and Click
        // returns false. Names repeat, as Back and Restart on two canvases each, and the first
        // active match is taken.
        Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == name);
        if (!button)
        {
            return false;
        }
        button.onClick.Invoke();
        // The frame after the listeners lets what they started, such as a scene load, take effect
        // before Click returns; the tests read the new scene name straight after a click.
        Host.Frame();
        return true;
    }

    private static void MainMenuScene()
    {
        MainMenu menu = Make("Menu", 0f).AddComponent<MainMenu>();
        menu.mainCanvas = Canvas("MainCanvas", true);
        menu.levelSelectCanvas = Canvas("LevelSelectCanvas", false);
        menu.aboutCanvas = Canvas("AboutCanvas", false);
        // Play loads Level 1 by name and the level-select button loads it by build index 1, so
        // both reach the same scene.
        AddButton(menu.mainCanvas, "Play", () => menu.LoadLevel("Level 1"));
        AddButton(menu.mainCanvas, "Levels", () => menu.ChangeMenu("LevelSelect"));
        AddButton(menu.mainCanvas, "About", () => menu.ChangeMenu("About"));
        AddButton(menu.mainCanvas, "Quit", menu.QuitGame);
        AddButton(menu.levelSelectCanvas, "Level 1", () => menu.LoadLevel(1));
        AddButton(menu.levelSelectCanvas, "Back", () => menu.ChangeMenu("Main"));
        AddButton(menu.aboutCanvas, "Back", () => menu.ChangeMenu("Main"));
        // Music and prefs are built in the menu and again in the level, so a manager kept across a
        // load meets a fresh copy of itself.
        MusicAndPrefs();
    }

    private static void Level1()
    {
        UIManager ui = Make("UI", 0f).AddComponent<UIManager>();
        ui.mainCanvas = Canvas("MainCanvas", true);
        // Texts and bars are children of the main canvas, so they hide with it. The tests read a
        // bar's localScale.x as its fill: 0.9 at 90 of 100.
        ui.livesText = Make("LivesText", 0f, 0f, ui.mainCanvas.transform).AddComponent<Text>();
        ui.levelText = Make("LevelText", 0f, 0f, ui.mainCanvas.transform).AddComponent<Text>();
        ui.healthBar = Bar("HealthBar", ui.mainCanvas.transform);
        ui.manaBar = Bar("ManaBar", ui.mainCanvas.transform);
        ui.gameOverCanvas = Canvas("GameOverCanvas", false);
        ui.levelCompleteCanvas = Canvas("LevelCompleteCanvas", false);

        GameManager game = Make("GameManager", 0f).AddComponent<GameManager>();
        game.ui = ui;
        // The spawn point starts at the origin, where the player starts too; the tests expect
        // crossing the checkpoint to move it to x 20.
        game.spawnPoint = Make("SpawnPoint", 0f).transform;
        game.player = MakePlayer();
        game.lives = 3;
        game.nextLevel = "Game Complete";
        AddButton(ui.levelCompleteCanvas, "Next Level", game.NextLevel);
        AddButton(ui.levelCompleteCanvas, "Restart", game.RestartLevel);
        AddButton(ui.levelCompleteCanvas, "Main Menu", game.MainMenu);
        AddButton(ui.gameOverCanvas, "Restart", game.RestartLevel);
        AddButton(ui.gameOverCanvas, "Main Menu", game.MainMenu);
        AddButton(ui.gameOverCanvas, "Quit", game.QuitGame);
        MusicAndPrefs();

        // Along one line from the spawn point: enemy, checkpoint, boss, level end.
        MakeEnemy(10f);
        // At y 0 the enemy stands at x 10 with an alert circle of radius 4, so the player's 0.5
        // circle first overlaps it at x 5.5, about 1.8 s of walking right at 3 units a second. The
        // checkpoint's circle is solid, the level end's a trigger.
        Circle(Make("Checkpoint", 20f), 0.5f, false).AddComponent<Checkpoint>();
        MakeBoss(32f);
        Circle(Make("LevelEnd", 45f), 1f, true).AddComponent<LevelEnd>();
    }

    private static void GameCompleteScene()
    {
        GameComplete complete = Make("GameComplete", 0f).AddComponent<GameComplete>();
        complete.mainCanvas = Canvas("MainCanvas", true);
        AddButton(complete.mainCanvas, "New Game", complete.NewGame);
        AddButton(complete.mainCanvas, "Main Menu", complete.MainMenu);
        AddButton(complete.mainCanvas, "Quit", complete.QuitGame);
    }

    private static void MusicAndPrefs()
    {
        GameObject music = Make("Music", 0f);
        music.AddComponent<AudioSource>();
        music.AddComponent<MusicManager>().musicPlaylist = new[] { Clip("Theme A", 20f), Clip("Theme B", 25f), Clip("Theme C", 30f) };
        Make("PlayerPrefs", 0f).AddComponent<PlayerPrefsManager>();
    }

    private static Player MakePlayer()
    {
        GameObject o = Character("Player", 0f, "Player", 0.5f);
        PlayerMovement movement = o.AddComponent<PlayerMovement>();
        // Velocity is scaled by the 0.02 s step: 150 gives 3 units a second.
        movement.baseSpeed = 150f;
        Player player = o.AddComponent<Player>();
        player.movement = movement;
        // SpellPosition is a child 0.8 to the right of the player, so it moves with the player.
        player.spellPosition = Make("SpellPosition", 0.8f, 0f, o.transform).transform;
        player.spellPrefab = Circle(Body(Prefab("Spell"), 0f), 0.25f, false);
        player.spellPrefab.AddComponent<Projectile>().explosionPrefab = Effect("SpellImpact", 0.3f);
        // A spell deals 4 and goes on its hit: an enemy at 10 drops to 6, and the 0.3 s impact
        // effect is left behind.
        DamageEnemy spellDamage = player.spellPrefab.AddComponent<DamageEnemy>();
        spellDamage.destroyOnHit = true;
        spellDamage.damageAmount = 4;
        // The bite circle, radius 0.5 and 0.8 ahead, deals 3 and starts off; a wolf attack turns
        // it on.
        player.wolfAttackObj = Circle(Make("WolfBite", 0.8f, 0f, o.transform), 0.5f, false);
        player.wolfAttackObj.AddComponent<DamageEnemy>().damageAmount = 3;
        player.wolfAttackObj.SetActive(false);
        player.transformParticles = Make("TransformParticles", 0f, 0f, o.transform).AddComponent<ParticleSystem>();
        player.wolfAttackParticles = Make("BiteParticles", 0.8f, 0f, o.transform).AddComponent<ParticleSystem>();
        player.wolfAttackSound = Clip("Bite", 0.3f);
        player.humanAttackSound = Clip("Spell", 0.5f);
        player.transformSound = Clip("Transform", 0.6f);
        return player;
    }

    private static void MakeEnemy(float x)
    {
        GameObject o = Character("Enemy", x, "Enemy", 0.5f);
        EnemyMovement movement = o.AddComponent<EnemyMovement>();
        // With the same 0.02 s scaling as the player, 100 gives 2 units a second and the boss's 75
        // gives 1.5.
        movement.baseSpeed = 100f;
        Enemy enemy = o.AddComponent<Enemy>();
        enemy.movement = movement;
        // A 0.5 s death is 25 frames, after which the tests find the enemy inactive.
        enemy.deathTime = 0.5f;
        enemy.deathPrefab = Effect("EnemyDeath", 1f);
        enemy.healthBar = Make("HealthBar", 0f, 0.8f, o.transform).transform;
        o.AddComponent<DamagePlayer>().damageAmount = 10;
        // The alert circle of radius 4 and the attack circle of 1.2 are triggers on children, so
        // they follow the enemy and go inactive with it.
        Circle(Make("Alert", 0f, 0f, o.transform), 4f, true).AddComponent<AlertEnemy>().enemy = enemy;
        Circle(Make("AttackRange", 0f, 0f, o.transform), 1.2f, true).AddComponent<AlertEnemyAttack>().enemy = enemy;
    }

    private static void MakeBoss(float x)
    {
        GameObject o = Character("Boss", x, "Boss", 0.8f);
        BossMovement movement = o.AddComponent<BossMovement>();
        movement.baseSpeed = 75f;
        Boss boss = o.AddComponent<Boss>();
        boss.movement = movement;
        // Health and maxHealth are both 20, so the bar shows health over 20, and five spells of 4
        // empty it.
        boss.health = boss.maxHealth = 20f;
        boss.deathTime = 1f;
        boss.bombPosition = Make("BombPosition", 0f, 1f, o.transform).transform;
        boss.healthBar = Make("HealthBar", 0f, 1.5f, o.transform).transform;
        boss.stompEffect = Make("StompParticles", 0f, 0f, o.transform).AddComponent<ParticleSystem>();
        // The bomb starts with gravity scale 1; the tests find it at 0 once it stops after its 0.4
        // s, 20-frame flight.
        boss.bombPrefab = Body(Prefab("Bomb"), 1f);
        Bomb bomb = boss.bombPrefab.AddComponent<Bomb>();
        bomb.airTime = 0.4f;
        bomb.fuseTime = 1.5f;
        bomb.explosionSound = Clip("Explosion", 1f);
        bomb.explosionPrefab = Effect("Explosion", 0.5f);
        bomb.explosionPrefab.AddComponent<Explosion2DForce>();
        bomb.explosionPrefab.AddComponent<ParticleSystemMultiplier>();
        boss.deathPrefab = Effect("BossDeath", 1f);
        boss.lootPrefab = Prefab("Loot");
        boss.sawSound = Clip("Saw", 1f);
        boss.throwSound = Clip("Throw", 0.5f);
        boss.stompSound = Clip("Stomp", 0.5f);
        o.AddComponent<DamagePlayer>().damageAmount = 10;
        // The boss's alert circle of radius 6 at x 32 reaches x 26, so the player's 0.5 circle
        // sets it off from x 25.5; the attack circle is 2.5.
        Circle(Make("Alert", 0f, 0f, o.transform), 6f, true).AddComponent<AlertBoss>().boss = boss;
        Circle(Make("AttackRange", 0f, 0f, o.transform), 2.5f, true).AddComponent<AlertBossAttack>().boss = boss;
    }

    /// <summary>
    /// A tagged body without gravity, with a solid circle, an animator, audio and a blank sprite.
    /// </summary>
    private static GameObject Character(string name, float x, string tag, float radius)
    {
        GameObject o = Circle(Body(Make(name, x), 0f), radius, false);
        o.tag = tag;
        o.AddComponent<Animator>();
        o.AddComponent<AudioSource>();
        o.AddComponent<SpriteRenderer>();
        return o;
    }

    private static GameObject Make(string name, float x, float y = 0f, Transform parent = null)
    {
        GameObject o = new GameObject(name);
        // The parent is set before the local position, so x and y are local: a child made at 0.8
        // under a player at x 10 sits at 10.8.
        o.transform.parent = parent;
        o.transform.localPosition = new Vector3(x, y, 0f);
        return o;
    }

    /// <summary>
    /// A prefab is an object the scene keeps inactive, so it never plays itself.
    /// </summary>
    private static GameObject Prefab(string name)
    {
        GameObject o = Make(name, 0f);
        o.SetActive(false);
        return o;
    }

    /// <summary>
    /// A prefab that removes itself after its life time.
    /// </summary>
    private static GameObject Effect(string name, float lifeTime)
    {
        GameObject o = Prefab(name);
        o.AddComponent<SelfDestruct>().lifeTime = lifeTime;
        return o;
    }

    private static GameObject Body(GameObject o, float gravityScale)
    {
        o.AddComponent<Rigidbody2D>().gravityScale = gravityScale;
        return o;
    }

    private static GameObject Circle(GameObject o, float radius, bool trigger)
    {
        CircleCollider2D circle = o.AddComponent<CircleCollider2D>();
        circle.radius = radius;
        circle.isTrigger = trigger;
        return o;
    }

    /// <summary>
    /// Status lists shown root objects whose names end in Canvas, so a canvas name must keep that
    /// ending to appear there.
    /// </summary>
    private static GameObject Canvas(string name, bool shown)
    {
        GameObject o = Make(name, 0f);
        o.SetActive(shown);
        return o;
    }

    private static RectTransform Bar(string name, Transform parent)
    {
        // Adding a RectTransform replaces the object's Transform, so the parent is set on the
        // replacement and the local position stays zero.
        RectTransform bar = new GameObject(name).AddComponent<RectTransform>();
        bar.parent = parent;
        return bar;
    }

    private static void AddButton(GameObject canvas, string name, UnityAction action)
    {
        // The button object takes the label as its name, which Click matches, and sits under the
        // canvas, so hiding the canvas hides the button.
        Make(name, 0f, 0f, canvas.transform).AddComponent<Button>().onClick.AddListener(action);
    }

    private static AudioClip Clip(string name, float seconds)
    {
        // Mono at 44100 samples a second, so the clip's length comes back as samples over
        // frequency: 0.3 s gives 13230 samples and 0.3 s again. The cast drops any part of a
        // sample.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }
}
