/*
 * Contract for objects that take damage from a source GameObject and report their HP and whether
 * they are dead.
 */
using UnityEngine;

public interface IDamageable
{
    void TakeDamage(int damage, GameObject source);
    int CurrentHP { get; }
    int MaxHP { get; }
    bool IsDead { get; }
}
