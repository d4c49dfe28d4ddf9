/*
 * Turns a generated FloorLayout into scene objects. Spawn first creates every room root and stores
 * its controller and root on the RoomInstance, then adds doors, which need those roots, then
 * places the player and spawns loot through the treasure room's controller. Roots stay in a static
 * list until Clear destroys them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds a FloorLayout in the gameplay scene: each room's prefab with its RoomController,
/// a door towards each connected room, the player in the start room and the floor's guaranteed loot.
/// </summary>
public static class FloorSpawner
{
    /// <summary>
    /// World size of one grid cell, so grid (2, -1) is centred at (40, -12, 0).
    /// </summary>
    public static readonly Vector2 RoomSize = new Vector2(20f, 12f);

    private static readonly List<GameObject> _spawned = new List<GameObject>();

    public static Vector3 RoomCentre(RoomInstance room)
    {
        return new Vector3(room.gridPosition.x * RoomSize.x, room.gridPosition.y * RoomSize.y, 0f);
    }

    public static void Spawn(FloorLayout layout)
    {
        foreach (RoomInstance room in layout.rooms)
        {
            // Without a prefab the room still gets an empty named root.
            GameObject root = room.definition.RoomPrefab != null
                ? Object.Instantiate(room.definition.RoomPrefab)
                : new GameObject($"Room_{room.definition.RoomName}");
            root.transform.position = RoomCentre(room);

            RoomController controller = root.GetComponent<RoomController>();
            if (controller == null)
                controller = root.AddComponent<RoomController>();

            controller.Init(room);
            room.controller = controller;
            room.spawnedRoot = root;
            _spawned.Add(root);
        }

        // Doors are made only after every room has its spawnedRoot; a link listed on both rooms
        // gives a door in each.
        foreach (RoomInstance room in layout.rooms)
        {
            foreach (RoomInstance next in room.connections)
                SpawnDoor(room, next);
        }

        PlayerController.Instance.transform.position = RoomCentre(layout.startRoom);
        SpawnGuaranteedLoot(layout);
    }

    public static void Clear()
    {
        foreach (GameObject root in _spawned)
        {
            if (root != null)
                Object.Destroy(root);
        }
        _spawned.Clear();
    }

    private static void SpawnDoor(RoomInstance room, RoomInstance next)
    {
        // For a neighbour one cell east the direction is (1, 0), putting the door 9 units right of
        // the centre, one unit inside the 10-unit half width.
        Vector2Int direction = next.gridPosition - room.gridPosition;

        GameObject go = new GameObject($"Door_{next.definition.RoomName}");
        go.transform.SetParent(room.spawnedRoot.transform);
        go.transform.position = RoomCentre(room) + new Vector3(
            direction.x * (RoomSize.x * 0.5f - 1f), direction.y * (RoomSize.y * 0.5f - 1f), 0f);

        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.sortingOrder = 5;

        go.AddComponent<DoorInteractable>().Init(room, next);
    }

    private static void SpawnGuaranteedLoot(FloorLayout layout)
    {
        // Loot goes to the first Treasure room, or to the start room when there is none.
        RoomInstance treasure = layout.rooms.FirstOrDefault(r => r.definition.RoomType == RoomType.Treasure) ?? layout.startRoom;

        List<LootDrop> drops = new List<LootDrop>();
        if (layout.definition.GuaranteedInterfaces != null)
            drops.AddRange(layout.definition.GuaranteedInterfaces.Select(i => new LootDrop { interfaceContract = i }));
        if (layout.definition.GuaranteedImplementations != null)
            drops.AddRange(layout.definition.GuaranteedImplementations.Select(i => new LootDrop { implementation = i }));

        // Drops sit in a row 3 units below the centre, 2 units apart and centred: three drops get
        // x offsets -2, 0 and 2.
        for (int i = 0; i < drops.Count; i++)
            treasure.controller.SpawnLootPickup(drops[i], RoomCentre(treasure) + new Vector3((i - (drops.Count - 1) * 0.5f) * 2f, -3f, 0f));
    }
}
