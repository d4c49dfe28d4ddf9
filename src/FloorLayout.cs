using System;
using System.Collections.Generic;

/// <summary>A generated floor: its rooms, the room the player starts in and the definition they came from.</summary>
[Serializable]
public class FloorLayout
{
    public FloorDefinition_SO definition;
    public List<RoomInstance> rooms = new List<RoomInstance>();
    public RoomInstance startRoom;
}
