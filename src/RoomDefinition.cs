/*
 * Asset for one room, with its prefab, enemy spawn groups, loot table and required gate, plus the
 * EnemySpawnEntry record used for each group. Outside code reads every asset field through getters
 * only.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "NewRoom", menuName = "Inherit/Room")]
public class RoomDefinition_SO : ScriptableObject
{
    [Header("Identity")]
    [SerializeField] private string _roomName;
    [SerializeField] private RoomType _roomType;

    [Header("Layout")]
    [SerializeField] private GameObject _roomPrefab;

    [Header("Enemies")]
    [SerializeField] private EnemySpawnEntry[] _enemySpawns;

    [Header("Loot")]
    [SerializeField] private LootTable_SO _roomLoot;

    [Header("Gate")]
    [SerializeField] private GateType _requiredGate;

    public string RoomName => _roomName;
    public RoomType RoomType => _roomType;
    public GameObject RoomPrefab => _roomPrefab;
    public EnemySpawnEntry[] EnemySpawns => _enemySpawns;
    public LootTable_SO RoomLoot => _roomLoot;
    public GateType RequiredGate => _requiredGate;
}

[Serializable]
public class EnemySpawnEntry
{
    public EnemyDefinition_SO enemy;
    public Transform[] spawnPoints;
    /// <summary>
    /// Each entry pairs one enemy definition with its spawn points. Count defaults to 1, and
    /// nothing here ties it to the number of points.
    /// </summary>
    public int count = 1;
}
