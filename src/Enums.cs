/// <summary>
/// Sets of named values for game flow, scenes, enemy states and behaviours, rooms, gates, stats and
/// meta-progression nodes.
/// </summary>
public enum GameState { Boot, MainMenu, InitialCompile, Playing, Paused, Terminal, Death, Victory }
public enum SceneType { MainMenu, Game, UITest }
public enum EnemyState { Idle, Chasing, Attacking }
public enum EnemyBehaviour { Chase, RushExplode, Patrol, Static, Swarm, Ambush }
public enum InterfaceCategory { Combat, Exploration }
public enum RoomType { Combat, Treasure, Terminal, Boss, Challenge }
/// <summary>
/// None comes first, so an unset GateType field defaults to None.
/// </summary>
public enum GateType { None, Water, Pit, CodeLock, Wall }
public enum StatType { HP, Speed, Damage }
public enum MetaNodeType { StatBoost, UnlockClass, SlotExpansion, StartingInterface, StartingImplementation }
