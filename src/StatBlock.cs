/*
 * Plain stat record that adds field by field: hp 100 plus hp 20 gives 120, and speed and damage
 * combine the same way.
 */
using System;

[Serializable]
public struct StatBlock
{
    public int hp;
    public float speed;
    public int damage;

    public static StatBlock operator +(StatBlock a, StatBlock b)
    {
        return new StatBlock
        {
            hp = a.hp + b.hp,
            speed = a.speed + b.speed,
            damage = a.damage + b.damage
        };
    }
}
