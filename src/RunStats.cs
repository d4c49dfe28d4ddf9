/*
 * Serializable tally for one run: rooms cleared, enemies killed, a time value and commits.
 */
using System;

[Serializable]
public struct RunStats
{
    public int roomsCleared;
    public int enemiesKilled;
    public float time;
    public int commits;
}
