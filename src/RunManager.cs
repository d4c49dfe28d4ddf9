/*
 * Drives a single run. BeginRun resets stats and the timer and then advances to the first floor.
 * NextFloor generates a layout and spawns it inside a fade, EnterRoom swaps the active room, and
 * OnRoomCleared rolls room loot and advances after a boss room. Going past the last floor ends the
 * run as a victory, and EndRun then passes the final stats to meta progression and the game
 * manager. Stats is replaced by a new RunStats on every change, and each copy carries the current
 * timer.
 */
using System;
using UnityEngine;

public class RunManager : MonoBehaviour
{
    public static RunManager Instance { get; private set; }

    [Header("Floors")]
    [SerializeField] private FloorDefinition_SO[] _floors;

    public RunStats Stats { get; private set; }
    public FloorDefinition_SO CurrentFloor { get; private set; }
    public int CurrentFloorIndex { get; private set; }
    public RoomInstance CurrentRoom { get; private set; }

    public FloorLayout CurrentLayout { get; private set; }

    private float _runTimer;
    private bool _isRunning;

    // Events
    public event Action<FloorDefinition_SO> FloorStarted;
    public event Action<RoomInstance> RoomEntered;
    public event Action<RoomInstance> RoomCleared;
    public event Action RunStarted;
    public event Action<RunStats> RunEnded;

    /// <summary>
    /// Other components reach this manager through Instance, which is assigned during Awake.
    /// </summary>
    private void Awake() => Instance = this;

    private void Update()
    {
        // Time.deltaTime is scaled, so the timer stops advancing while Time.timeScale is zero.
        if (_isRunning)
            _runTimer += Time.deltaTime;
    }

    #region Run control

    public void BeginRun()
    {
        Stats = new RunStats();
        UIManager.Instance.Get<InGameHUD>().SetCommitCount(Stats.commits);
        _runTimer = 0f;
        _isRunning = true;
        // Starts at -1 so that the NextFloor call below increments it to 0, the first floor.
        CurrentFloorIndex = -1;
        RunStarted?.Invoke();
        NextFloor();
    }

    public void EndRun(bool victory)
    {
        _isRunning = false;
        // Rebuilt so that time holds the full run duration, while the counts carry over unchanged.
        Stats = new RunStats
        {
            roomsCleared = Stats.roomsCleared,
            enemiesKilled = Stats.enemiesKilled,
            time = _runTimer,
            commits = Stats.commits
        };

        // Persist meta currency
        MetaProgressionManager.Instance.AddCommits(Stats.commits);
        // Commits are passed to meta progression before listeners and the win or death handler
        // run.
        RunEnded?.Invoke(Stats);

        if (victory)
            GameManager.Instance.PlayerWon(Stats);
        else
            GameManager.Instance.PlayerDied(Stats);
    }

    #endregion

    #region Floor / room progression

    public void NextFloor()
    {
        CurrentFloorIndex++;
        // Example: with 3 floors, the index reaches 3 after the third floor and the run ends as a
        // victory instead of reading past the array.
        if (CurrentFloorIndex >= _floors.Length)
        {
            EndRun(true);
            return;
        }

        CurrentFloor = _floors[CurrentFloorIndex];
        // The layout is generated immediately but is only spawned inside the callback given to
        // FadeIn, after which FadeOut starts.
        CurrentLayout = FloorGenerator.Generate(CurrentFloor);

        var hud = UIManager.Instance.Get<InGameHUD>();
        hud.SetFloorText($"Floor {CurrentFloor.FloorNumber}: {CurrentFloor.FloorName}");

        var transition = UIManager.Instance.Get<TransitionUI>();
        transition.FadeIn(() =>
        {
            SpawnFloor();
            transition.FadeOut(null);
        }, CurrentFloor.TransitionText);
    }

    /// <summary>Instantiate the current floor's rooms and enter the start room.</summary>
    private void SpawnFloor()
    {
        // The previous floor's objects are cleared first. FloorStarted fires before the start room
        // is entered, so its listeners run before RoomEntered.
        FloorSpawner.Clear();
        FloorSpawner.Spawn(CurrentLayout);
        FloorStarted?.Invoke(CurrentFloor);
        EnterRoom(CurrentLayout.startRoom);
    }

    public void EnterRoom(RoomInstance room)
    {
        // Null until the first room has been entered. Otherwise the old room's controller is
        // deactivated before the new one activates.
        if (CurrentRoom != null)
            CurrentRoom.OnExit();

        CurrentRoom = room;
        room.OnEnter();
        RoomEntered?.Invoke(room);
    }

    public void OnRoomCleared(RoomInstance room)
    {
        // roomsCleared rises by one, the other counts carry over, and time takes the current
        // timer.
        Stats = new RunStats
        {
            roomsCleared = Stats.roomsCleared + 1,
            enemiesKilled = Stats.enemiesKilled,
            time = _runTimer,
            commits = Stats.commits
        };
        RoomCleared?.Invoke(room);

        // Roll room completion loot
        if (room.definition.RoomLoot != null)
        {
            // Each rolled drop is applied in turn. A single drop can carry several item kinds and
            // commits at once.
            foreach (var drop in room.definition.RoomLoot.Roll())
            {
                ApplyLootDrop(drop);
            }
        }

        // Clearing a boss room advances to the next floor, which ends the run if it was the last
        // floor.
        if (room.definition.RoomType == RoomType.Boss)
            NextFloor();
    }

    #endregion

    #region Stats tracking

    public void RegisterKill(int commitReward)
    {
        // Example: 12 commits and a reward of 3 give 15, enemiesKilled rises by one, and the HUD
        // counter is refreshed.
        Stats = new RunStats
        {
            roomsCleared = Stats.roomsCleared,
            enemiesKilled = Stats.enemiesKilled + 1,
            time = _runTimer,
            commits = Stats.commits + commitReward
        };

        UIManager.Instance.Get<InGameHUD>().SetCommitCount(Stats.commits);
    }

    private void ApplyLootDrop(LootDrop drop)
    {
        var compilation = CompilationManager.Instance;

        if (drop.classScroll != null)
            compilation.AddClassScroll(drop.classScroll);

        if (drop.interfaceContract != null)
            compilation.AddInterfaceContract(drop.interfaceContract);

        if (drop.implementation != null)
            compilation.AddImplementation(drop.implementation);

        if (drop.overrideItem != null)
            compilation.AddOverride(drop.overrideItem);

        // Only positive amounts change commits, so a zero or negative amount on a drop is ignored.
        if (drop.commitAmount > 0)
        {
            Stats = new RunStats
            {
                roomsCleared = Stats.roomsCleared,
                enemiesKilled = Stats.enemiesKilled,
                time = _runTimer,
                commits = Stats.commits + drop.commitAmount
            };
            UIManager.Instance.Get<InGameHUD>().SetCommitCount(Stats.commits);
        }
    }

    #endregion

    public void AddCommits(int amount)
    {
        // Unlike loot drops, any amount is added here, including zero or a negative value.
        Stats = new RunStats
        {
            roomsCleared = Stats.roomsCleared,
            enemiesKilled = Stats.enemiesKilled,
            time = _runTimer,
            commits = Stats.commits + amount
        };
        UIManager.Instance.Get<InGameHUD>().SetCommitCount(Stats.commits);
    }
}
