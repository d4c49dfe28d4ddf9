using System.Collections.Generic;
using System.Linq;
using InheritHost;
using UnityEngine;
using Xunit;

/// <summary>FloorGenerator, FloorSpawner, the doors between rooms and the way to the next floor.</summary>
public class FloorTests : World
{
    [Fact]
    public void AFloorHoldsItsDefinitionsRooms_EachBesideTheOneBefore_AndGatedRoomsOffTheWay()
    {
        for (int seed = 0; seed < 40; seed++)
        {
            Random.InitState(seed);
            FloorLayout layout = FloorGenerator.Generate(Content.Floors[0]);
            Assert.Equal(new[] { RoomType.Combat, RoomType.Combat, RoomType.Treasure, RoomType.Terminal, RoomType.Boss },
                layout.rooms.Select(r => r.definition.RoomType));
            Assert.Same(layout.rooms[0], layout.startRoom);
            Assert.Equal(layout.rooms.Count, layout.rooms.Select(r => r.gridPosition).Distinct().Count());
            foreach (RoomInstance room in layout.rooms)
            {
                foreach (RoomInstance next in room.connections)
                {
                    Vector2Int step = next.gridPosition - room.gridPosition;
                    Assert.Equal(1, System.Math.Abs(step.x) + System.Math.Abs(step.y));
                    Assert.Contains(room, next.connections);
                }
            }

            RoomInstance vault = layout.rooms.Single(r => r.definition.RequiredGate != GateType.None);
            Assert.NotSame(layout.rooms.Last(), Assert.Single(vault.connections));
            List<RoomInstance> way = layout.rooms.Where(r => r != vault).ToList();
            for (int i = 1; i < way.Count; i++)
                Assert.Contains(way[i], way[i - 1].connections);
        }

        FloorDefinition_SO noCombat = Fields.Asset<FloorDefinition_SO>("NoCombat", new { _treasureRooms = new[] { Content.Vault }, _treasureRoomCount = 1, _terminalRoom = Content.TerminalRoom, _bossRoom = Content.Kernel });
        FloorLayout fallback = FloorGenerator.Generate(noCombat);
        Assert.Same(Content.TerminalRoom, fallback.startRoom.definition);
        Assert.Same(fallback.startRoom, fallback.rooms[0].connections.Single());
    }

    [Fact]
    public void TheSpawnedFloorHasEveryRoomItsDoorsThePlayerAndTheGuaranteedLoot()
    {
        Play();
        FloorLayout layout = Run.CurrentLayout;
        foreach (RoomInstance room in layout.rooms)
        {
            Assert.Equal(FloorSpawner.RoomCentre(room), room.spawnedRoot.transform.position);
            Assert.Same(room, room.controller.Room);
            DoorInteractable[] doors = room.spawnedRoot.GetComponentsInChildren<DoorInteractable>();
            Assert.Equal(room.connections.Count, doors.Length);
            foreach (RoomInstance next in room.connections)
            {
                Vector2 towards = FloorSpawner.RoomCentre(next) - FloorSpawner.RoomCentre(room);
                Assert.Contains(doors, d => ((Vector2)(d.transform.position - FloorSpawner.RoomCentre(room))).normalized == towards.normalized);
            }
        }
        Assert.Equal((Vector2)FloorSpawner.RoomCentre(layout.startRoom), (Vector2)Player.transform.position);

        RoomInstance treasure = layout.rooms.Single(r => r.definition.RoomType == RoomType.Treasure);
        Assert.Equal(2, treasure.spawnedRoot.GetComponentsInChildren<LootPickup>().Length);
        Player.transform.position = FloorSpawner.RoomCentre(treasure) + new Vector3(-4f, -3f);
        Do("hold d 2");
        Assert.Contains(Content.Dashable, Compilation.Build.foundInterfaces);
        Assert.Contains(Content.Sprint, Compilation.Build.foundImplementations);
    }

    [Fact]
    public void ADoorLeadsOnOnlyFromAClearedRoom_AndIntoAGatedRoomOnlyWithItsInterface()
    {
        Play();
        RoomInstance start = Run.CurrentRoom;
        DoorInteractable door = start.spawnedRoot.GetComponentInChildren<DoorInteractable>();
        Player.transform.position = door.transform.position;
        Do("press e");
        Assert.Same(start, Run.CurrentRoom);

        foreach (EnemyController enemy in Enemies()) enemy.TakeDamage(999, null);
        Do("press e");
        Assert.Same(start.connections[0], Run.CurrentRoom);
        Vector2 offset = Player.transform.position - FloorSpawner.RoomCentre(Run.CurrentRoom);
        Assert.True(Mathf.Abs(offset.x) < 10f && Mathf.Abs(offset.y) < 6f);

        // Back in through the cleared room's door after a kill: the survivors wait, no new wave
        RoomInstance next = Run.CurrentRoom;
        EnemyController[] wave = Enemies();
        wave[0].TakeDamage(999, null);
        Player.transform.position = door.transform.position;
        Do("press e");
        Assert.Equal(wave.Skip(1), Enemies());
        foreach (EnemyController enemy in Enemies()) enemy.TakeDamage(999, null);
        Assert.True(next.isCleared);

        RoomInstance vault = Run.CurrentLayout.rooms.Single(r => r.definition.RequiredGate == GateType.Pit);
        RoomInstance before = vault.connections[0];
        before.isCleared = true;
        Player.transform.position = before.spawnedRoot.GetComponentsInChildren<DoorInteractable>()
            .OrderBy(d => Vector2.Distance(d.transform.position, FloorSpawner.RoomCentre(vault))).First().transform.position;
        Compilation.UnequipInterface(Content.Movable);
        Do("press e");
        Assert.NotSame(vault, Run.CurrentRoom);

        int commits = Run.Stats.commits;
        Compilation.EquipInterface(Content.Movable, Content.Walk);
        Do("press e");
        Assert.Same(vault, Run.CurrentRoom);
        Assert.True(vault.isCleared);
        Assert.Contains(Content.Teleport, Compilation.Build.foundImplementations);
        Assert.Equal(commits + 5, Run.Stats.commits);
    }

    [Fact]
    public void ClearingTheBossStartsTheNextFloor_AndTheLastBossBringsVictory()
    {
        Play();
        ClearBoss();
        Assert.Contains("Message: Floor 2: Kernel Space", Do("wait 0.3"));
        Do("wait 1");
        Assert.Equal(1, Run.CurrentFloorIndex);
        Assert.True(Compilation.Build.foundClasses.Contains(Content.Rogue) && Compilation.Build.foundOverrides.Contains(Content.Thorns));
        Assert.Same(Run.CurrentLayout.startRoom, Run.CurrentRoom);
        Assert.Contains("Floor: Floor 2: Kernel Space", Screen);
        Assert.Equal(5, StandIn.Objects.Count(o => o.GetComponent<RoomController>() != null));

        ClearBoss();
        Do("wait 0.5");
        Assert.Equal(GameState.Victory, State);
        Assert.Contains("[VictoryUI]", Screen);
        Assert.Contains("RoomsCleared: 2", Screen);
    }

    private static void ClearBoss()
    {
        RoomInstance boss = Run.CurrentLayout.rooms.Last();
        Run.EnterRoom(boss);
        foreach (EnemyController enemy in boss.spawnedRoot.GetComponentsInChildren<EnemyController>())
            enemy.TakeDamage(999, null);
    }
}
