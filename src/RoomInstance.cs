/*
 * Runtime state for one placed room: its definition, grid cell, cleared, visited and accessible
 * flags, spawned objects, and links to neighbours. OnEnter and OnExit update the flags and pass
 * activation on to the attached controller when one is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RoomInstance
{
    public RoomDefinition_SO definition;
    public Vector2Int gridPosition;
    public bool isCleared;
    public bool isVisited;
    public bool isAccessible;      // discovered but not yet visited

    public GameObject spawnedRoot;
    public RoomController controller;  // runtime logic attached after spawn

    public List<RoomInstance> connections = new List<RoomInstance>();

    public void OnEnter()
    {
        isVisited = true;
        isAccessible = true;
        if (controller != null)
            controller.Activate();
    }

    public void OnExit()
    {
        if (controller != null)
            controller.Deactivate();
    }
}
