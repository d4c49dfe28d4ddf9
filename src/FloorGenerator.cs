using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Picks a floor's rooms from its definition and lays them out on a grid,
/// each beside the one before it: a combat room first, the boss room last, gated rooms to the side.
/// </summary>
public static class FloorGenerator
{
    // Never left: every room lies further right or level, so right is always free
    private static readonly Vector2Int[] Directions = { Vector2Int.right, Vector2Int.up, Vector2Int.down };
    private static readonly Vector2Int[] Sides = { Vector2Int.right, Vector2Int.up, Vector2Int.down, Vector2Int.left };

    public static FloorLayout Generate(FloorDefinition_SO floor)
    {
        List<RoomDefinition_SO> picks = new List<RoomDefinition_SO>();
        PickRandom(floor.CombatRooms, floor.CombatRoomCount, picks);
        PickRandom(floor.TreasureRooms, floor.TreasureRoomCount, picks);
        if (floor.TerminalRoom != null) picks.Add(floor.TerminalRoom);
        if (floor.BossRoom != null) picks.Add(floor.BossRoom);

        FloorLayout layout = new FloorLayout { definition = floor };
        foreach (RoomDefinition_SO definition in picks)
            layout.rooms.Add(new RoomInstance { definition = definition });

        // The way from the start to the boss holds no gate, so no build is ever stuck before the boss
        List<RoomInstance> way = layout.rooms.Where(r => r.definition.RequiredGate == GateType.None).ToList();
        HashSet<Vector2Int> taken = new HashSet<Vector2Int>();
        for (int i = 0; i < way.Count; i++)
        {
            if (i > 0)
                Join(way[i - 1], way[i], FreeNeighbour(way[i - 1].gridPosition, taken, Directions));
            taken.Add(way[i].gridPosition);
        }

        // A gated room stands beside a room on the way, before its end, joined to that room only
        foreach (RoomInstance room in layout.rooms.Except(way))
        {
            List<RoomInstance> open = way.Take(Mathf.Max(1, way.Count - 1))
                .Where(r => Sides.Any(side => !taken.Contains(r.gridPosition + side))).ToList();
            RoomInstance beside = open[Random.Range(0, open.Count)];
            Join(beside, room, FreeNeighbour(beside.gridPosition, taken, Sides));
            taken.Add(room.gridPosition);
        }

        layout.startRoom = way.Count > 0 ? way[0] : null;
        return layout;
    }

    private static void Join(RoomInstance from, RoomInstance room, Vector2Int gridPosition)
    {
        room.gridPosition = gridPosition;
        from.connections.Add(room);
        room.connections.Add(from);
    }

    private static void PickRandom(RoomDefinition_SO[] pool, int count, List<RoomDefinition_SO> picks)
    {
        if (pool == null || pool.Length == 0) return;
        for (int i = 0; i < count; i++)
            picks.Add(pool[Random.Range(0, pool.Length)]);
    }

    private static Vector2Int FreeNeighbour(Vector2Int position, HashSet<Vector2Int> taken, Vector2Int[] directions)
    {
        List<Vector2Int> free = new List<Vector2Int>();
        foreach (Vector2Int direction in directions)
        {
            if (!taken.Contains(position + direction))
                free.Add(position + direction);
        }
        return free[Random.Range(0, free.Count)];
    }
}
