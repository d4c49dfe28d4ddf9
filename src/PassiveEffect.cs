/*
 * Serializable data for one passive stat modifier, embedded inside other objects rather than saved
 * as its own asset.
 */
using System;
using UnityEngine;

[Serializable]
public class PassiveEffect
{
    [SerializeField] private string _name;
    [SerializeField] private string _description;
    [SerializeField] private StatType _affectedStat;
    /// <summary>
    /// The defaults of multiplier 1 and flat bonus 0 leave a stat unchanged, whether they are
    /// applied by multiplying or by adding.
    /// </summary>
    [SerializeField] private float _multiplier = 1f;
    [SerializeField] private float _flatBonus;

    public string Name => _name;
    public string Description => _description;
    public StatType AffectedStat => _affectedStat;
    public float Multiplier => _multiplier;
    public float FlatBonus => _flatBonus;
}
