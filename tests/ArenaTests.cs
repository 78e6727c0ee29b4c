/*
 * Drives the Arena scene through the engine's static state, one test at a time, checking movement,
 * casting, damage, abilities, enemies, XP and levels, spawning, the door, game over and the trap
 * from the outside. The constructor resets the shared state, loads the scene and steps one frame
 * before reading Player.Instance and the LevelManager. Tests feed input through Input.Press,
 * Arena.Move and Arena.Click, advance time with Engine.Frame, Until and Run, and read state back
 * by object name. Durations returned by Until count simulated frames, not wall-clock time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Engine state is static: the tests share one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the example's Arena scene and plays it as a player would, frame by frame.
/// </summary>
public class ArenaTests
{
    /// <summary>
    /// Every step advances this fixed time, so a duration from Until is a whole number of frames,
    /// and a tolerance of 0.05 allows about three frames.
    /// </summary>
    const float FrameTime = 1 / 60f;
    readonly Player player;
    readonly LevelManager levels;

    public ArenaTests()
    {
        // xUnit makes a new instance per test, so this runs before each one; the fixed seed makes
        // the Random draws repeat from run to run.
        Arena.Register();
        UnityEngine.Random.InitState(7);
        // The game-over test ends with the static time scale at 0, and without this reset the next
        // test would start paused.
        Time.timeScale = 1;
        // The cursor three units ahead of the player, on +Z.
        Input.mousePosition = new Vector3(336.36f, 331.82f, 0);
        SceneManager.LoadScene("Arena");
        Engine.Frame(FrameTime);
        player = Player.Instance;
        levels = Find<LevelManager>("LevelManager");
    }

    /// <summary>
    /// Searches inactive objects too and takes the first match, so it throws when no object has the
    /// name.
    /// </summary>
    static T Find<T>(string name) => Engine.objects.First(g => g.name == name).GetComponent<T>();

    /// <summary>
    /// Unlike Find, this counts only objects that are active themselves, so deactivated ones drop
    /// out of the counts.
    /// </summary>
    static GameObject[] Named(string name) => Engine.objects.Where(g => g.name == name && g.activeSelf).ToArray();

    /// <summary>
    /// Looked up afresh each time, so it follows the player of a reloaded scene.
    /// </summary>
    GameObject[] PlayerHitboxes => Engine.objects.Where(g => g.name == "Hitbox(Clone)" && g.transform.parent == Player.Instance.transform).ToArray();

    /// <summary>
    /// Runs frames until the condition holds, and returns how long that took.
    /// </summary>
    static float Until(Func<bool> condition, float limit = 60)
    {
        float waited = 0;
        // The condition is checked before each frame, so one that already holds gives 0 without
        // stepping; the limit is asserted before every frame.
        for (; !condition(); waited += FrameTime)
        {
            Assert.True(waited < limit, "timed out");
            Engine.Frame(FrameTime);
        }
        return waited;
    }

    /// <summary>
    /// Counts the captured seconds down by one frame per check; Run(1) steps 60 or 61 frames,
    /// depending on how float rounding leaves the countdown after sixty subtractions.
    /// </summary>
    static void Run(float seconds) => Until(() => (seconds -= FrameTime) < 0);

    ActiveAbility Learn(string name, KeyCode key)
    {
        // First throws if the name is not among the learnables; the key is set before the ability
        // reaches AddAbility.
        ActiveAbility ability = levels.learnables.First(a => a.AbilityName == name);
        ability.Key = key;
        levels.abilityManager.AddAbility(ability);
        return ability;
    }

    [Fact]
    public void MovementFollowsTheIsometricAxesAtSpeedAndStopsOnRelease()
    {
        Arena.Move(1, 0);
        Run(1);
        // One second at the 5 units per second the test expects covers 5 units along the isometric
        // diagonal, so x and z each change by 5 / √2 ≈ 3.54, with z negative.
        float side = 5 / MathF.Sqrt(2);
        Assert.Equal(side, player.transform.position.x, 0.1);
        Assert.Equal(-side, player.transform.position.z, 0.1);
        Assert.Equal(1 / MathF.Sqrt(2), player.transform.forward.x, 0.01);
        Arena.Move(0, 0);
        // Two frames are allowed for the release to take hold; the half second after that must not
        // move the player at all.
        Run(FrameTime * 2);
        Vector3 stopped = player.transform.position;
        Run(0.5f);
        Assert.Equal(stopped, player.transform.position);
    }

    [Fact]
    public void CastingSpendsManaFacesTheCursorPulsesTheHitboxAndCoolsDown()
    {
        Image overlay = Find<Image>("Cooldown1");
        GameObject hitbox = PlayerHitboxes.Single();
        // Mirrors the default cursor across the screen's middle column: 336.36 and 463.6 sit about
        // 63.6 pixels either side of 400, so the player is expected to face +X.
        Input.mousePosition = new Vector3(463.6f, 331.8f, 0);
        Input.Press(KeyCode.Mouse0);
        Engine.Frame(FrameTime);
        Assert.Equal(90, player.currentMana, 0.5);
        Assert.Equal(1, player.transform.forward.x, 0.01);
        Assert.Equal(1, overlay.fillAmount);
        // Each Until measures from where the previous one stopped: about 0.2 s until the hitbox
        // appears, 0.1 s that it stays, 0.2 s before the overlay drains and 0.5 s until it is
        // empty.
        Assert.Equal(0.2, Until(() => hitbox.activeSelf), 0.05);
        Assert.Equal(0.1, Until(() => !hitbox.activeSelf), 0.05);
        Assert.Equal(0.2, Until(() => overlay.fillAmount < 1), 0.05);
        Assert.Equal(0.5, Until(() => overlay.fillAmount == 0), 0.05);

        // With 5 mana, below the 10 the cast took above, the press must start no cooldown and no
        // hitbox.
        player.currentMana = 5;
        Input.Press(KeyCode.Mouse0);
        Run(0.5f);
        Assert.Equal(0, overlay.fillAmount);
        Assert.False(hitbox.activeSelf);
        Assert.True(player.currentMana < 10);

        // An ability assigned in the Inspector keeps its slot, gets its hitbox, and the starter
        // takes the next slot.
        Action build = Engine.scenes["Arena"];
        // The new scene runs the Arena builder, then binds the first learnable to Q and writes it
        // into the player's AbilityManager through Engine.Set.
        Engine.scenes["Armed"] = () =>
        {
            build();
            ActiveAbility stab = Find<LevelManager>("LevelManager").learnables[0];
            stab.Key = KeyCode.Q;
            Engine.Set(Find<AbilityManager>("Player"), "abilities", new List<ActiveAbility> { stab });
        };
        SceneManager.LoadScene("Armed");
        Engine.Frame(FrameTime);
        Input.Press(KeyCode.Q);
        Engine.Frame(FrameTime);
        // Q costs 15 here (100 to 85), and a later Mouse0 press still costs 10, so the starter
        // ability works alongside it.
        Assert.Equal(85, Player.Instance.currentMana, 0.5);
        Until(() => PlayerHitboxes.Any(h => h.activeSelf), 1);
        float mana = Player.Instance.currentMana;
        Input.Press(KeyCode.Mouse0);
        Engine.Frame(FrameTime);
        Assert.Equal(mana - 10, Player.Instance.currentMana, 0.5);
    }

    [Fact]
    public void HitboxesHurtOnlyTheOtherSideWithResistFlashAndSound()
    {
        StringWriter output = new();
        // Standard output is captured because the AudioSource stub reports each Play as a console
        // line, which is how the sound assertions see the sounds.
        Console.SetOut(output);
        Enemy front = Find<Enemy>("Guard1"), back = Find<Enemy>("Guard2");
        foreach (Enemy guard in new[] { front, back })
        {
            // The guards' movement is switched off so they keep their placed spots: front 1.6
            // units ahead on +Z, where the player faces, and back 1 unit behind.
            guard.GetComponent<EnemyMovement3D>().enabled = false;
        }
        front.transform.position = new Vector3(0, 0, 1.6f);
        back.transform.position = new Vector3(0, 0, -1);
        front.damageResist = 0.5f;
        Input.Press(KeyCode.Mouse0);
        Until(() => front.currentHealth < 30);
        // With damageResist 0.5 the hit takes front from 30 to 25, and its damageMaterial shows
        // until about 0.2 s later.
        Assert.Equal(25, front.currentHealth);
        Assert.Same(front.damageMaterial, front.GetComponent<Renderer>().material);
        Run(0.2f);
        Assert.Same(front.defaultMaterial, front.GetComponent<Renderer>().material);
        Assert.Equal(100, player.currentHealth);

        // The player then loses 5 while neither guard's health changes, so enemy hits spare
        // enemies and the swing never reached back.
        Until(() => player.currentHealth < 100);
        Assert.Equal(95, player.currentHealth);
        Assert.Equal(25, front.currentHealth);
        Assert.Equal(30, back.currentHealth);
        // Restored before asserting, so a failing assertion leaves a working console for later
        // tests.
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Contains("sound swordSound", output.ToString());
        Assert.Contains("sound damageSound", output.ToString());
    }

    [Fact]
    public void FissureStepsForwardAndFortifyAndRallyingCryHoldResistAndHeal()
    {
        Learn("Fissure", KeyCode.Q);
        GameObject crack = PlayerHitboxes.Last();
        Input.Press(KeyCode.Q);
        // The crack is expected twice, first 1 and then 2 units ahead on +Z.
        for (int step = 1; step <= 2; step++)
        {
            Until(() => crack.activeSelf);
            Assert.Equal(step, crack.transform.position.z, 0.01);
            Until(() => !crack.activeSelf);
        }

        Learn("Fortify", KeyCode.F);
        Learn("RallyingCry", KeyCode.E);
        player.currentHealth = 95;
        Input.Press(KeyCode.F);
        Input.Press(KeyCode.E);
        Run(0.3f);
        // After 0.3 s with both cast, resist reads 0.7 and health is back from 95 to 100; three
        // seconds later resist is 0 again.
        Assert.Equal(0.7, player.damageResist, 0.001);
        Assert.Equal(100, player.currentHealth);
        Run(3);
        Assert.Equal(0, player.damageResist, 0.001);
    }

    [Fact]
    public void AnEnemyWalksToThePlayerAndAttacksFrozenWhileCasting()
    {
        Enemy guard = Find<Enemy>("Guard1");
        NavMeshAgent agent = guard.GetComponent<NavMeshAgent>();
        Animator animator = guard.GetComponent<Animator>();
        // The guard must start its skill within 1.5 units of the player, stand still with agent
        // speed 0 while casting, and return to speed 2 once the flag clears.
        Until(() => animator.GetBool("skill"));
        Assert.True(Vector3.Distance(guard.transform.position, player.transform.position) < 1.5f);
        Run(0.1f);
        Assert.Equal(0, agent.speed);
        Vector3 casting = guard.transform.position;
        Run(0.3f);
        Assert.Equal(casting, guard.transform.position);
        Until(() => !animator.GetBool("skill"));
        Assert.Equal(2, agent.speed);
    }

    [Fact]
    public void XpFillsTheBarAndEachLevelOffersThreeNewAbilitiesOnTheNextKey()
    {
        Slider bar = Find<Slider>("XPBar");
        // Each guard killed adds 10 to the XP bar.
        Find<Enemy>("Guard1").TakeDamage(30);
        Engine.Frame(FrameTime);
        Assert.Equal(10, bar.value);
        Find<Enemy>("Guard2").TakeDamage(30);
        Engine.Frame(FrameTime);
        Assert.Equal(20, bar.value);
        // 30 XP more than the level needs, which waits while the offer is open.
        levels.GainXp(40);
        // The key each chosen ability is expected to get, in order of levels 2 to 5.
        KeyCode[] keys = { KeyCode.Mouse1, KeyCode.Q, KeyCode.F, KeyCode.E };
        for (int level = 2; level <= 5; level++)
        {
            Engine.Frame(FrameTime);
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(level.ToString(), Find<TextMeshProUGUI>("Level").text);
            string[] offers = { "Choice1Name", "Choice2Name", "Choice3Name" };
            offers = offers.Select(o => Find<TextMeshProUGUI>(o).text).ToArray();
            Assert.Equal(3, offers.Distinct().Count());
            Assert.All(offers, offer => Assert.Contains(levels.learnables, a => a.AbilityName == offer));
            // A second paused frame must change neither the level nor the offers, so leftover XP
            // waits while the panel is open.
            Engine.Frame(FrameTime);
            Assert.Equal(level.ToString(), Find<TextMeshProUGUI>("Level").text);
            Assert.Equal(offers[1], Find<TextMeshProUGUI>("Choice2Name").text);
            ActiveAbility chosen = levels.learnables.First(a => a.AbilityName == offers[1]);
            // Clicking resumes time, hides the panel, binds the ability to the next key and
            // removes it from learnables; at level 2 the new ability is cast on Mouse1 for exactly
            // its Cost.
            Arena.Click("Choice2");
            Assert.Equal(1, Time.timeScale);
            Assert.False(Find<Transform>("LevelUpPanel").gameObject.activeSelf);
            Assert.Equal(keys[level - 2], chosen.Key);
            Assert.DoesNotContain(chosen, levels.learnables);
            if (level == 2)
            {
                float mana = player.currentMana;
                Input.Press(KeyCode.Mouse1);
                Engine.Frame(FrameTime);
                Assert.Equal(mana - chosen.Cost, player.currentMana, 0.5);
            }
            levels.GainXp(30);
        }
        // After level 5, more XP must leave 30 in currentXP and open no offer, as time stays at 1.
        levels.GainXp(40);
        Engine.Frame(FrameTime);
        Assert.Equal(30, levels.currentXP);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public async Task EnemiesSpawnAtTheIntervalApartUpToTheCapOfLivingOnes()
    {
        // Full resist means enemy hits do not end the run.
        player.damageResist = 1;
        Find<SpawnManager>("Spawner").maxEnemies = 3;
        for (int count = 1; count <= 3; count++)
        {
            // Each clone is expected about 3 s after the last, at least 5 units from the player
            // and 2 from every other enemy, Guard1 included.
            Assert.Equal(3, Until(() => Named("Enemy(Clone)").Length == count), 0.1);
            GameObject[] spawned = Named("Enemy(Clone)");
            Vector3 newest = spawned.Last().transform.position;
            Assert.True(Vector3.Distance(newest, player.transform.position) >= 5);
            Assert.All(spawned.SkipLast(1).Concat(Named("Guard1")), e => Assert.True(Vector3.Distance(newest, e.transform.position) >= 2));
        }
        // At the cap of 3 no fourth comes in 3.5 s, but a kill lets a replacement come within 3 s.
        Run(3.5f);
        Assert.Equal(3, Named("Enemy(Clone)").Length);
        Named("Enemy(Clone)")[0].GetComponent<Enemy>().TakeDamage(100);
        Assert.InRange(Until(() => Named("Enemy(Clone)").Length == 3), 0, 3);

        // With no point far enough from the player, the spawn is skipped and the game goes on.
        Find<SpawnManager>("Spawner").minDistanceFromPlayer = 100;
        Named("Enemy(Clone)")[0].GetComponent<Enemy>().TakeDamage(100);
        // Frames run on a worker task with a 10 s real-time limit, so a spawner that never gives
        // up looking for a point fails the test with a timeout instead of hanging it.
        await Task.Run(() => Run(3.1f)).WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal(2, Named("Enemy(Clone)").Length);
    }

    [Fact]
    public void TheBossComesAfterFifteenIntervalsWhenTheArenaIsKeptClear()
    {
        player.damageResist = 1;
        float waited = Until(() =>
        {
            // Every frame kills the living clones and takes the first offer whenever the panel
            // shows, so neither enemies nor a paused offer hold the run up.
            foreach (Enemy enemy in Named("Enemy(Clone)").Select(e => e.GetComponent<Enemy>()).Where(e => e.currentHealth > 0))
            {
                enemy.TakeDamage(100);
            }
            if (Named("LevelUpPanel").Length == 1)
            {
                Arena.Click("Choice1");
            }
            return Named("Boss(Clone)").Length == 1;
        });
        // 45 s is fifteen 3 s spawn intervals.
        Assert.Equal(45, waited, 0.5);
    }

    [Fact]
    public void TheDoorStopsThePlayerOpensWhenTheGuardsDieAndClosesBehind()
    {
        // Moved with (-1, 1) from z 10 for half a second, the player must be held between 10.9 and
        // 11 by the closed door.
        player.transform.position = new Vector3(0, 0, 10);
        Arena.Move(-1, 1);
        Run(0.5f);
        Assert.InRange(player.transform.position.z, 10.9f, 11);
        // Killing both guards hides the door's renderer at once; within 2 s it shows again with
        // the player past z 14.5 and its collider solid, and Sentry1 then moves.
        Find<Enemy>("Guard1").TakeDamage(100);
        Find<Enemy>("Guard2").TakeDamage(100);
        Engine.Frame(FrameTime);
        GameObject door = Find<Transform>("Door").gameObject;
        Assert.False(door.GetComponent<MeshRenderer>().enabled);
        Until(() => door.GetComponent<MeshRenderer>().enabled, 2);
        Assert.True(player.transform.position.z > 14.5f);
        Assert.False(door.GetComponent<BoxCollider>().isTrigger);
        Transform sentry = Find<Transform>("Sentry1");
        Assert.True(sentry.GetComponent<EnemyMovement3D>().enabled);
        Vector3 asleep = sentry.position;
        Run(0.5f);
        Assert.NotEqual(asleep, sentry.position);
    }

    [Fact]
    public void DeathOrThePitEndsTheGameAndRestartReloadsAFreshScene()
    {
        // A blow of 1000 shows the game-over text and stops time; Restart then gives a fresh
        // player at full health and no text.
        player.TakeDamage(1000);
        Assert.True(Find<Transform>("GameOverText").gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Arena.Click("Restart");
        Engine.Frame(FrameTime);
        Assert.Equal(1, Time.timeScale);
        Assert.NotSame(player, Player.Instance);
        Assert.Equal(100, Player.Instance.currentHealth);
        Assert.Empty(Named("GameOverText"));

        // Walking down the screen must reach the pit within 3 s, ending the game while the player
        // object stays active.
        Arena.Move(0, -1);
        Until(() => Time.timeScale == 0, 3);
        Assert.Single(Named("GameOverText"));
        Assert.Single(Named("Restart"));
        Assert.True(Player.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void TheBarsFollowHealthAndMana()
    {
        Slider health = Find<Slider>("HealthBar"), mana = Find<Slider>("ManaBar");
        Assert.Equal((100, 100), (health.maxValue, mana.maxValue));
        player.TakeDamage(10);
        player.currentMana = 40;
        Engine.Frame(FrameTime);
        Assert.Equal(90, health.value);
        Assert.Equal(40, mana.value, 0.1);
    }

    [Fact]
    public void TheTrapSwitchesItsCollidersByPhaseThenDisablesItself()
    {
        Attack trap = Find<Attack>("Trap");
        GameObject spike = trap.hitboxes[0].gameObject;
        Assert.False(spike.activeSelf);
        // The spike is expected on after about 1 s with all hitboxes together, off 0.5 s later,
        // and the whole trap inactive 0.5 s after that.
        Assert.Equal(1, Until(() => spike.activeSelf), 0.05);
        Assert.True(trap.hitboxes.All(h => h.gameObject.activeSelf));
        Assert.Equal(0.5, Until(() => !spike.activeSelf), 0.05);
        Assert.Equal(0.5, Until(() => !trap.gameObject.activeSelf), 0.05);
    }
}
