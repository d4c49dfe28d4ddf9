using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks a floor's rooms from its definition and lays them out on a grid,
/// each beside the one before it: a combat room first, the boss room last.
/// </summary>
public static class FloorGenerator
{
    // Never left: every room lies further right or level, so right is always free
    private static readonly Vector2Int[] Directions = { Vector2Int.right, Vector2Int.up, Vector2Int.down };

    public static FloorLayout Generate(FloorDefinition_SO floor)
    {
        List<RoomDefinition_SO> picks = new List<RoomDefinition_SO>();
        PickRandom(floor.CombatRooms, floor.CombatRoomCount, picks);
        PickRandom(floor.TreasureRooms, floor.TreasureRoomCount, picks);
        if (floor.TerminalRoom != null) picks.Add(floor.TerminalRoom);
        if (floor.BossRoom != null) picks.Add(floor.BossRoom);

        FloorLayout layout = new FloorLayout { definition = floor };
        HashSet<Vector2Int> taken = new HashSet<Vector2Int>();
        RoomInstance previous = null;

        foreach (RoomDefinition_SO definition in picks)
        {
            RoomInstance room = new RoomInstance
            {
                definition = definition,
                gridPosition = previous == null ? Vector2Int.zero : FreeNeighbour(previous.gridPosition, taken)
            };

            if (previous != null)
            {
                previous.connections.Add(room);
                room.connections.Add(previous);
            }

            taken.Add(room.gridPosition);
            layout.rooms.Add(room);
            previous = room;
        }

        layout.startRoom = layout.rooms.Count > 0 ? layout.rooms[0] : null;
        return layout;
    }

    private static void PickRandom(RoomDefinition_SO[] pool, int count, List<RoomDefinition_SO> picks)
    {
        if (pool == null || pool.Length == 0) return;
        for (int i = 0; i < count; i++)
            picks.Add(pool[Random.Range(0, pool.Length)]);
    }

    private static Vector2Int FreeNeighbour(Vector2Int position, HashSet<Vector2Int> taken)
    {
        List<Vector2Int> free = new List<Vector2Int>();
        foreach (Vector2Int direction in Directions)
        {
            if (!taken.Contains(position + direction))
                free.Add(position + direction);
        }
        return free[Random.Range(0, free.Count)];
    }
}
