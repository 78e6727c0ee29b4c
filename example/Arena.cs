// The "Arena" scene, built in code in the place of the editor's scene file: every script of src/ wired
// as the Inspector would, with blank placeholder art. Also the input that the engine's PlayerInput and
// UI event system deliver.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static class Arena
{
    /// <summary>
    /// Shared by every entity this scene builds; each entity's default material is its own, so a
    /// swap between the two can be told apart by reference.
    /// </summary>
    static Material damageMaterial;

    /// <summary>
    /// Build runs on every load of "Arena", so a reload starts from fresh objects.
    /// </summary>
    public static void Register() => Engine.scenes["Arena"] = Build;

    /// <summary>
    /// Movement input, as PlayerInput calls PlayerMovement3D.OnMove; (0, 0) releases it.
    /// </summary>
    public static void Move(float x, float y) =>
        PlayerMovement3D.Instance.OnMove(new InputAction.CallbackContext(new Vector2(x, y), x == 0 && y == 0));

    /// <summary>
    /// Only an active object of that name counts; when none exists, First throws
    /// InvalidOperationException, which the host reports as an unknown command.
    /// </summary>
    public static void Click(string name) =>
        Engine.objects.First(g => g.name == name && g.activeInHierarchy).GetComponent<Button>().onClick.Invoke();

    static void Build()
    {
        // Made anew on every build, so each load of the scene gets its own.
        damageMaterial = new() { name = "Damage" };
        // Placed so the view centre lands on the origin: 12.25·√2 ≈ 17.32 across and 10 up, and 10
        // / 17.32 ≈ tan 30°, the pitch set below. The 45° yaw looks along the +X/+Z diagonal.
        GameObject camera = Make("Main Camera", new Vector3(-12.25f, 10, -12.25f));
        camera.transform.rotation = Quaternion.Euler(30, 45, 0);
        camera.AddComponent<Camera>().orthographicSize = 10;

        // One effect template for the player's hitboxes; its renderer lets the host print it while
        // it shows.
        GameObject vfx = Engine.Prefab(Make("Vfx", Vector3.zero));
        vfx.AddComponent<SelfDestruct>();
        Show(vfx);
        // Arguments after the tooltip: cost, cast, active and cooldown times, damage, hitbox,
        // hitbox count. The starter is kept out of the learnables and goes to LevelManager.
        Slash slash = Ability<Slash>("Slash", "A quick cut in front.", 10, 0.2f, 0.3f, 0.5f, 10, Hitbox(vfx, 2, 1.5f, 1), 1);
        slash.Key = KeyCode.Mouse0;
        // Order matters: the line below picks Fissure by index 3. Fortify and RallyingCry have no
        // hitbox and a count of 0.
        List<ActiveAbility> learnables = new()
        {
            Ability<Stab>("Stab", "A long thrust.", 15, 0.3f, 0.2f, 1.5f, 25, Hitbox(vfx, 1, 3, 2), 1),
            Ability<Whirlwind>("Whirlwind", "Four spins that hit all around.", 30, 0.2f, 1, 4, 8, Hitbox(vfx, 4, 4, 0), 4),
            Ability<DoubleStrike>("DoubleStrike", "Two cuts in front.", 20, 0.2f, 0.4f, 2, 12, Hitbox(vfx, 2, 1.5f, 1), 2),
            Ability<Fissure>("Fissure", "A crack that runs forward.", 30, 0.4f, 1, 5, 15, Hitbox(vfx, 1.5f, 1.5f, 1), 5),
            Ability<Fortify>("Fortify", "Takes half damage for a while.", 20, 0.1f, 3, 8, 0, null, 0),
            Ability<RallyingCry>("RallyingCry", "Heals 10 and hardens a little.", 25, 0.2f, 3, 10, 0, null, 0),
        };
        // Fissure alone gets activeFreeze; every ability is built with freeze set.
        learnables[3].activeFreeze = true;
        // Enemy attacks cost nothing and have no effect object; range is set apart from the hitbox
        // size.
        EnemyAttack enemyAttack = Ability<EnemyAttack>("EnemyAttack", "", 0, 0.5f, 0.2f, 1, 5, Hitbox(null, 1.5f, 1.5f, 1), 1);
        enemyAttack.range = 1.5f;
        BossAttack bossAttack = Ability<BossAttack>("BossAttack", "", 0, 0.8f, 0.3f, 1.5f, 15, Hitbox(null, 3, 3, 1.5f), 1);
        bossAttack.range = 2.5f;
        // Arguments: health, XP value, agent speed, attack.
        GameObject enemy = EnemyPrefab("Enemy", 30, 10, 2, enemyAttack);
        GameObject boss = EnemyPrefab("Boss", 120, 40, 1.5f, bossAttack);

        // Built hidden; Player and the pit hold these so they can show them when the game ends.
        TextMeshProUGUI gameOverText = Ui<TextMeshProUGUI>("GameOverText");
        gameOverText.text = "Game Over";
        gameOverText.gameObject.SetActive(false);
        Button restartButton = Ui<Button>("Restart");
        // The Restart component lives on the button it is wired to.
        restartButton.onClick.AddListener(restartButton.gameObject.AddComponent<Restart>().RestartGame);
        restartButton.gameObject.SetActive(false);

        GameObject playerObject = Make("Player", Vector3.zero);
        // The tag lets a lookup by tag find the player.
        playerObject.tag = "Player";
        Player player = Entity<Player>(playerObject, 100);
        player.maxMana = 100;
        player.manaRegen = 0.05f;
        player.gameOverText = gameOverText.gameObject;
        player.restartButton = restartButton.gameObject;
        PlayerMovement3D movement = playerObject.AddComponent<PlayerMovement3D>();
        movement.animator = playerObject.AddComponent<Animator>();
        movement.mainCamera = camera.GetComponent<Camera>();
        AbilityManager abilities = playerObject.AddComponent<AbilityManager>();
        // The string must match the field name in AbilityManager; Engine.Set fills it as the
        // Inspector would.
        Engine.Set(abilities, "playerMovement", movement);
        abilities.player = player;
        // Five slots, numbered from 1 to match the UI names: the starter plus one ability per
        // level from 2 to maxLevel 5.
        for (int i = 1; i <= 5; i++)
        {
            abilities.cooldownOverlays.Add(Ui<Image>("Cooldown" + i));
            abilities.abilityIcons.Add(Ui<Image>("Icon" + i));
        }
        playerObject.AddComponent<Rigidbody>();
        Box(playerObject, new Vector3(1, 2, 1), false);

        HealthMana hud = Make("HUD", Vector3.zero).AddComponent<HealthMana>();
        hud.healthBar = Ui<Slider>("HealthBar");
        hud.manaBar = Ui<Slider>("ManaBar");
        hud.player = player;
        SoundManager sounds = Make("Sounds", Vector3.zero).AddComponent<SoundManager>();
        // Each name is both the SoundManager field and, with "Sound" added, the name of its
        // AudioSource child.
        foreach (string sound in new[] { "damage", "sword", "level" })
        {
            Engine.Set(sounds, sound, Ui<AudioSource>(sound + "Sound", sounds.transform));
        }

        LevelManager levels = Make("LevelManager", Vector3.zero).AddComponent<LevelManager>();
        // 30 XP a level is three kills of the regular enemy at 10 XP each.
        levels.maxXP = 30;
        levels.maxLevel = 5;
        levels.xpBar = Ui<Slider>("XPBar");
        levels.levelText = Ui<TextMeshProUGUI>("Level");
        levels.abilityManager = abilities;
        levels.starter = slash;
        levels.learnables = learnables;
        // The choices are children of the panel, so hiding the panel hides them and Click cannot
        // reach them.
        levels.levelUpPanel = Make("LevelUpPanel", Vector3.zero);
        Transform panel = levels.levelUpPanel.transform;
        levels.abilityButton1 = Ui<Button>("Choice1", panel);
        levels.abilityText1 = Ui<TextMeshProUGUI>("Choice1Name", panel);
        levels.ability1Description = Ui<TextMeshProUGUI>("Choice1Description", panel);
        levels.abilityButton2 = Ui<Button>("Choice2", panel);
        levels.abilityText2 = Ui<TextMeshProUGUI>("Choice2Name", panel);
        levels.ability2Description = Ui<TextMeshProUGUI>("Choice2Description", panel);
        levels.abilityButton3 = Ui<Button>("Choice3", panel);
        levels.abilityText3 = Ui<TextMeshProUGUI>("Choice3Name", panel);
        levels.ability3Description = Ui<TextMeshProUGUI>("Choice3Description", panel);
        // Hidden only after the children are attached.
        levels.levelUpPanel.SetActive(false);

        SpawnManager spawner = Make("Spawner", Vector3.zero).AddComponent<SpawnManager>();
        spawner.enemyPrefab = enemy;
        spawner.bossPrefab = boss;
        spawner.maxEnemies = 5;
        spawner.spawnInterval = 3;
        spawner.playerTransform = playerObject.transform;
        spawner.levelManager = levels;

        // The arena's north wall, with a door in it to a second room guarded from this side.
        Box(Make("WallWest", new Vector3(-8.5f, 0, 12)), new Vector3(14, 2, 1), false);
        // West spans x −15.5 to −1.5 and east 1.5 to 15.5, leaving the 3-wide gap the door fills.
        Box(Make("WallEast", new Vector3(8.5f, 0, 12)), new Vector3(14, 2, 1), false);
        GameObject door = Make("Door", new Vector3(0, 0, 12));
        Show(door);
        Box(door, new Vector3(3, 2, 1), false);
        GameObject doorway = Make("Doorway", new Vector3(0, 0, 12));
        // Four deep, the trigger reaches from z 10 to 14, two units each side of the door's centre
        // line.
        Box(doorway, new Vector3(3, 2, 4), true);
        DoorTrigger trigger = doorway.AddComponent<DoorTrigger>();
        trigger.door = door;
        for (int i = 1; i <= 2; i++)
        {
            // i * 6 − 9 puts the pair at x −3 and 3: guards at z 9 before the wall, sentries at z
            // 20 behind it.
            GameObject guard = Object.Instantiate(enemy, new Vector3(i * 6 - 9, 0, 9), Quaternion.identity);
            guard.name = "Guard" + i;
            trigger.enemies.Add(guard);
            GameObject sentry = Object.Instantiate(enemy, new Vector3(i * 6 - 9, 0, 20), Quaternion.identity);
            sentry.name = "Sentry" + i;
            // Sentries stay put until the door trigger enables their movement.
            sentry.GetComponent<EnemyMovement3D>().enabled = false;
            trigger.enemyMovements.Add(sentry.GetComponent<EnemyMovement3D>());
        }

        GameOver pit = Make("Pit", new Vector3(-8, 0, -8)).AddComponent<GameOver>();
        Box(pit.gameObject, new Vector3(3, 2, 3), true);
        pit.gameOverText = gameOverText.gameObject;
        pit.restartButton = restartButton.gameObject;
        Attack trap = Make("Trap", new Vector3(8, 0, -8)).AddComponent<Attack>();
        (trap.windUp, trap.activeTime, trap.windDown) = (1, 0.5f, 0.5f);
        for (int i = 1; i <= 2; i++)
        {
            // Local x −0.5 and 0.5, so the pair moves with the trap.
            GameObject spike = Make("Spike" + i, new Vector3(i - 1.5f, 0, 0), trap.transform);
            Show(spike);
            trap.hitboxes.Add(Box(spike, Vector3.one, true));
        }
        GameObject beacon = Make("Beacon", new Vector3(0, 1, -10));
        Show(beacon);
        beacon.AddComponent<SimpleRotate>().speed = 90;
    }

    /// <summary>
    /// Parent first, so the position given is local to it; with no parent it is the world position.
    /// </summary>
    static GameObject Make(string name, Vector3 position, Transform parent = null)
    {
        GameObject made = new(name);
        made.transform.parent = parent;
        made.transform.localPosition = position;
        return made;
    }

    /// <summary>
    /// Every UI object sits at the origin; only its component matters to the scripts and the host.
    /// </summary>
    static T Ui<T>(string name, Transform parent = null) where T : Behaviour, new() =>
        Make(name, Vector3.zero, parent).AddComponent<T>();

    static MeshRenderer Show(GameObject shown)
    {
        MeshRenderer renderer = shown.AddComponent<MeshRenderer>();
        // A material of its own per object, named after it, so a swap to another material is
        // visible by reference.
        renderer.material = new() { name = shown.name };
        return renderer;
    }

    static BoxCollider Box(GameObject owner, Vector3 size, bool isTrigger)
    {
        BoxCollider box = owner.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = isTrigger;
        return box;
    }

    static T Entity<T>(GameObject owner, int health) where T : Entity, new()
    {
        T entity = owner.AddComponent<T>();
        entity.maxHealth = health;
        // Every entity is shown, so the host prints its position and health.
        entity.defaultMaterial = Show(owner).material;
        entity.damageMaterial = damageMaterial;
        return entity;
    }

    /// <summary>
    /// A trigger box of the given width and depth, that far in front of its owner.
    /// </summary>
    static GameObject Hitbox(GameObject vfx, float width, float depth, float ahead)
    {
        // Local z is ahead: Slash's 1.5-deep box 1 ahead covers 0.25 to 1.75 in front of its
        // owner. The height of 2 matches the entities' boxes.
        GameObject hitbox = Make("Hitbox", new Vector3(0, 0, ahead));
        Box(hitbox, new Vector3(width, 2, depth), true);
        Engine.Set(hitbox.AddComponent<Hitbox>(), "vfx", vfx);
        return Engine.Prefab(hitbox);
    }

    static T Ability<T>(string name, string tooltip, int cost, float cast, float active, float cooldown, int damage, GameObject hitbox, int count) where T : ActiveAbility
    {
        T ability = ScriptableObject.CreateInstance<T>();
        (ability.name, ability.AbilityName, ability.Tooltip, ability.Cost) = (name, name, tooltip, cost);
        (ability.CastTime, ability.ActiveTime, ability.CooldownTime) = (cast, active, cooldown);
        (ability.damage, ability.hitboxPrefab, ability.hitboxCount) = (damage, hitbox, count);
        ability.freeze = true;
        ability.abilityIcon = new() { name = name };
        return ability;
    }

    static GameObject EnemyPrefab(string name, int health, int xp, float speed, ActiveAbility attack)
    {
        GameObject made = Make(name, Vector3.zero);
        made.tag = "Enemy";
        Enemy enemy = Entity<Enemy>(made, health);
        enemy.EnemyName = name;
        enemy.xpValue = xp;
        // One Animator shared by movement and the ability manager, so both work on the same state.
        Animator animator = made.AddComponent<Animator>();
        Engine.Set(made.AddComponent<EnemyMovement3D>(), "animator", animator);
        EnemyAbilityManager abilities = made.AddComponent<EnemyAbilityManager>();
        Engine.Set(abilities, "animator", animator);
        Engine.Set(abilities, "abilities", new List<ActiveAbility> { attack });
        made.AddComponent<NavMeshAgent>().speed = speed;
        Box(made, new Vector3(1, 2, 1), false);
        // Clones come out as "Enemy(Clone)" or "Boss(Clone)", the names the tests count; guards
        // and sentries are renamed.
        return Engine.Prefab(made);
    }
}
