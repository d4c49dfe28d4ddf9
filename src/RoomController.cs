/*
 * Controls one spawned room. On the first activation of an uncleared room, it creates enemies from
 * the RoomInstance's definition and counts them down through their Died events. When the count
 * reaches zero, it marks the room cleared, raises Cleared and notifies RunManager. Dead enemies
 * drop loot pickups, built here, at the spot where they died. Init must run before Activate,
 * because Activate reads Room.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runtime logic for a single room prefab in the gameplay scene.
/// Attached to the room prefab; wired to a RoomInstance at spawn time.
/// </summary>
public class RoomController : MonoBehaviour
{
    private List<EnemyController> _enemies = new List<EnemyController>();
    /// <summary>
    /// Set once from the spawned list, then decremented per death. Zero or below triggers
    /// MarkCleared.
    /// </summary>
    private int _aliveCount;
    /// <summary>
    /// Only guards repeated Activate calls. Deactivate resets it but does not despawn anything.
    /// </summary>
    private bool _isActive;

    public event Action<RoomController> Cleared;

    public RoomInstance Room { get; private set; }

    /// <summary>Called after instantiation.</summary>
    public void Init(RoomInstance room)
    {
        Room = room;
    }

    /// <summary>Called when the player enters this room.</summary>
    public void Activate()
    {
        if (_isActive) return;
        _isActive = true;

        // When the player re-enters, nothing respawns if the room is already cleared or enemies
        // exist from an earlier visit.
        if (Room.isCleared || _enemies.Count > 0) return;

        // Spawn enemies from the room definition
        if (Room.definition != null && Room.definition.EnemySpawns != null)
        {
            foreach (var spawn in Room.definition.EnemySpawns)
            {
                if (spawn.enemy == null) continue;
                for (int i = 0; i < spawn.count; i++)
                {
                    var enemy = SpawnEnemy(spawn.enemy);
                    if (enemy != null)
                    {
                        _enemies.Add(enemy);
                        enemy.Died += OnEnemyDied;
                    }
                }
            }
            _aliveCount = _enemies.Count;

            // A definition whose spawns are all null or have zero counts spawns no enemies, so the
            // room clears at once.
            if (_aliveCount == 0)
                MarkCleared();
        }
        else
        {
            // Empty room — immediately cleared
            MarkCleared();
        }
    }

    /// <summary>Called when the player leaves this room.</summary>
    public void Deactivate()
    {
        _isActive = false;
    }

    private EnemyController SpawnEnemy(EnemyDefinition_SO definition)
    {
        var go = new GameObject($"Enemy_{definition.EnemyName}");
        go.transform.SetParent(transform);

        // Position at a random spot around the room centre
        float x = UnityEngine.Random.Range(-8f, 8f);
        float y = UnityEngine.Random.Range(-4f, 4f);
        // Enemies appear uniformly within ±8 x and ±4 y of the room's origin, parented to the
        // room.
        go.transform.position = transform.position + new Vector3(x, y, 0);

        var sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = definition.Sprite;
        sr.sortingOrder = 10;

        var rb = go.AddComponent<Rigidbody2D>();
        rb.gravityScale = 0;
        rb.freezeRotation = true;

        var col = go.AddComponent<CircleCollider2D>();
        col.radius = 0.4f;

        var ec = go.AddComponent<EnemyController>();
        ec.Init(definition);

        return ec;
    }

    private void OnEnemyDied(EnemyController enemy)
    {
        // Unsubscribes first, so a repeated Died event from the same enemy cannot decrement the
        // count twice.
        enemy.Died -= OnEnemyDied;
        _aliveCount--;

        // The kill reward is registered before any loot spawns and before the clear check.
        RunManager.Instance.RegisterKill(enemy.Definition.CommitReward);

        // Roll loot
        if (enemy.Definition.LootTable != null)
        {
            // Each rolled drop becomes a pickup at the enemy's death position.
            foreach (var drop in enemy.Definition.LootTable.Roll())
            {
                SpawnLootPickup(drop, enemy.transform.position);
            }
        }

        if (_aliveCount <= 0)
            MarkCleared();
    }

    private void MarkCleared()
    {
        // The flag is set before Cleared fires, so listeners see the room as cleared, and Activate
        // will not respawn enemies later.
        Room.isCleared = true;
        Cleared?.Invoke(this);
        RunManager.Instance.OnRoomCleared(Room);
    }

    /// <summary>Spawns a visual pickup in the world. Handled by a simple component.</summary>
    public void SpawnLootPickup(LootDrop drop, Vector3 position)
    {
        var go = new GameObject("LootPickup")
        {
            transform = { position = position }
        };
        go.transform.SetParent(transform);

        var pickup = go.AddComponent<LootPickup>();
        pickup.Init(drop);

        var col = go.AddComponent<CircleCollider2D>();
        col.isTrigger = true;
        col.radius = 0.6f;

        var sr = go.AddComponent<SpriteRenderer>();
        // Icon priority is class scroll, then interface contract, then implementation, then
        // override. A drop with none of these gets no sprite, only a green tint if it heals or
        // yellow otherwise.
        sr.sortingOrder = 8;

        // Use the relevant icon
        if (drop.classScroll != null) sr.sprite = drop.classScroll.Icon;
        else if (drop.interfaceContract != null) sr.sprite = drop.interfaceContract.Icon;
        else if (drop.implementation != null) sr.sprite = drop.implementation.Icon;
        else if (drop.overrideItem != null) sr.sprite = drop.overrideItem.Icon;
        else sr.color = drop.healAmount > 0 ? Color.green : Color.yellow;
    }
}
