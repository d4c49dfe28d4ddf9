/*
 * Gives each test a fresh game. The constructor points PlayerPrefs at a temporary file, deletes it
 * and starts a new session, keeping the first screen in Screen. Shortcuts reach the game's
 * singletons and panels, Do sends commands and updates Screen, and Wait advances the clock. Play,
 * Sandbox and Enemy build the common starting setups.
 */
using System;
using System.IO;
using System.Linq;
using InheritHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the program afresh through the host's Boot scene, with its own PlayerPrefs file.</summary>
public abstract class World
{
    /// <summary>
    /// Every test uses this same file and the static session, which is why parallel test runs are
    /// turned off above.
    /// </summary>
    protected static readonly string Prefs = Path.Combine(Path.GetTempPath(), "inherit-tests-prefs.json");
    protected string Screen;

    protected World()
    {
        // The variable is set before Session.Start so the game reads and writes prefs in the
        // temporary file. Deleting the file first keeps settings from an earlier test out.
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Prefs);
        File.Delete(Prefs);
        Screen = Session.Start(1);
    }

    protected static Content Content => Content.Current;
    protected static PlayerController Player => PlayerController.Instance;
    protected static RunManager Run => RunManager.Instance;
    protected static CompilationManager Compilation => CompilationManager.Instance;
    protected static MetaProgressionManager Meta => MetaProgressionManager.Instance;
    protected static GameState State => GameManager.Instance.State;
    protected static T Panel<T>() where T : UIPanel => UIManager.Instance.Get<T>();
    protected static void Wait(float seconds) => Session.Run(seconds);

    protected string Do(params string[] commands)
    {
        // Only the screen after the last command is kept and returned.
        foreach (string command in commands) Screen = Session.Do(command);
        return Screen;
    }

    /// <summary>Through the main menu and the initial compile into the first room.</summary>
    protected void Play() => Do("click Play", "click ClassConfirm", "click ImplConfirm", "wait 1");

    /// <summary>The UITest scene, the player moved away from its random enemies.</summary>
    protected void Sandbox()
    {
        Do("scene UITest");
        Player.transform.position = new Vector3(100f, 0f);
        // The wait and the heal leave the player at full health before the test's own hits,
        // whatever happened at spawn.
        Wait(0.6f);
        Player.Heal(100);
    }

    protected static EnemyController[] Enemies() =>
        StandIn.Objects.Select(o => o.GetComponent<EnemyController>()).Where(e => e != null).ToArray();

    /// <summary>One enemy placed by a SimpleEnemySpawner, as the UITest scene does.</summary>
    protected static EnemyController Enemy(EnemyBehaviour behaviour, Vector2 offset, float aggro = 6f, float range = 1.2f, float speed = 2f)
    {
        EnemyDefinition_SO definition = Fields.Asset<EnemyDefinition_SO>("Test", new
        {
            _enemyName = behaviour.ToString(), _behaviour = behaviour, _hp = 10, _speed = speed, _damage = 5,
            _attackCooldown = 1f, _aggroRange = aggro, _attackRange = range, _commitReward = 3
        });
        GameObject go = new GameObject("Spawner");
        // The object stays inactive while the spawner's fields are set, so the spawner already has
        // its one definition, a count of 1 and a radius of 0 when activation starts it.
        go.SetActive(false);
        go.transform.position = Player.transform.position + (Vector3)offset;
        Fields.Set(go.AddComponent<SimpleEnemySpawner>(), new { _enemies = new[] { definition }, _count = 1, _spawnRadius = 0f });
        go.SetActive(true);
        // One frame lets the spawner place its enemy. With radius 0 the enemy stands exactly at
        // the offset from the player, and it is returned as the last enemy found.
        Wait(Session.FrameTime);
        return Enemies().Last();
    }
}
