/*
 * Designer-made asset describing one floor of a run: its name, number and transition text, the
 * room pools to draw from, and how many combat and treasure rooms to place. It also holds
 * interfaces and implementations grouped as guaranteed loot, and an ambient colour. It only holds
 * data. Its arrays are handed out by reference through read-only properties, so callers cannot
 * replace an array but can change its elements.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewFloor", menuName = "Inherit/Floor")]
public class FloorDefinition_SO : ScriptableObject
{
    [Header("Identity")]
    [SerializeField] private string _floorName;
    [SerializeField] private int _floorNumber;
    [TextArea(2, 4)]
    [SerializeField] private string _transitionText;

    [Header("Room Pool")]
    [SerializeField] private RoomDefinition_SO[] _combatRooms;
    [SerializeField] private RoomDefinition_SO[] _treasureRooms;
    /// <summary>
    /// Terminal and boss rooms are single fixed rooms rather than pools.
    /// </summary>
    [SerializeField] private RoomDefinition_SO _terminalRoom;
    [SerializeField] private RoomDefinition_SO _bossRoom;

    [Header("Generation Rules")]
    [SerializeField] private int _combatRoomCount = 3;
    [SerializeField] private int _treasureRoomCount = 1;

    [Header("Guaranteed Loot")]
    [SerializeField] private InterfaceDefinition_SO[] _guaranteedInterfaces;
    [SerializeField] private ImplementationDefinition_SO[] _guaranteedImplementations;

    [Header("Visuals")]
    [SerializeField] private Color _ambientColor = Color.white;

    public string FloorName => _floorName;
    public int FloorNumber => _floorNumber;
    public string TransitionText => _transitionText;
    public RoomDefinition_SO[] CombatRooms => _combatRooms;
    public RoomDefinition_SO[] TreasureRooms => _treasureRooms;
    public RoomDefinition_SO TerminalRoom => _terminalRoom;
    public RoomDefinition_SO BossRoom => _bossRoom;
    public int CombatRoomCount => _combatRoomCount;
    public int TreasureRoomCount => _treasureRoomCount;
    public InterfaceDefinition_SO[] GuaranteedInterfaces => _guaranteedInterfaces;
    public ImplementationDefinition_SO[] GuaranteedImplementations => _guaranteedImplementations;
    public Color AmbientColor => _ambientColor;
}
