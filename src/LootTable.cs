/*
 * Defines loot entries and a table asset whose Roll gives each entry an independent chance to
 * drop. Each passing entry becomes a LootDrop carrying all six payload fields. A result list may
 * therefore hold none, some or all of the entries, in table order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LootEntry
{
    [Header("Only one should be set")]
    public ClassDefinition_SO classScroll;
    public InterfaceDefinition_SO interfaceContract;
    public ImplementationDefinition_SO implementation;
    public OverrideDefinition_SO overrideItem;
    public int healAmount;
    public int commitAmount;
    [Range(0f, 1f)]
    public float chance = 0.5f;
}

[CreateAssetMenu(fileName = "NewLootTable", menuName = "Inherit/Loot Table")]
public class LootTable_SO : ScriptableObject
{
    [SerializeField] private LootEntry[] _entries;

    public LootEntry[] Entries => _entries;

    public List<LootDrop> Roll()
    {
        List<LootDrop> results = new List<LootDrop>();
        foreach (LootEntry entry in _entries)
        {
            // Random.value lies in 0 to 1 inclusive, so a chance of 1 always passes. With a chance
            // of 0.3, a roll of 0.25 drops and a roll of 0.4 does not.
            if (UnityEngine.Random.value <= entry.chance)
            {
                // Every field is copied even though the header asks for only one to be set, so an
                // entry with two set yields a drop with both.
                results.Add(new LootDrop
                {
                    classScroll = entry.classScroll,
                    interfaceContract = entry.interfaceContract,
                    implementation = entry.implementation,
                    overrideItem = entry.overrideItem,
                    healAmount = entry.healAmount,
                    commitAmount = entry.commitAmount
                });
            }
        }
        return results;
    }
}
