/*
 * Builds every game asset in code, once, and publishes the result through the static Current so
 * the scene builders can read it later. Build creates each definition through Asset and a few
 * small helpers, in dependency order: anything a definition refers to is built before it. So OnHit
 * comes before Thorns, implementations before the interfaces that list them, loot tables before
 * enemies, enemies before rooms, and rooms before floors. Prefab GameObjects are parented under an
 * inactive holder that is kept across scene loads, so they exist without running or being shown. A
 * single blank sprite stands in for every icon and sprite.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static InheritHost.Fields;

namespace InheritHost
{
    /// <summary>
    /// The game's content, as the Unity project's asset files would hold it, in its plainest working form.
    /// Sprites are blank placeholders; prefabs live under an inactive holder, as assets outside any scene.
    /// </summary>
    public class Content
    {
        /// <summary>
        /// Set by Build. Scenes reads it when building the Game and UITest scenes, so Build, which
        /// runs for the Boot scene, must come first or those builders see null.
        /// </summary>
        public static Content Current { get; private set; }

        public Sprite Blank;
        public ClassDefinition_SO ObjectClass, Warrior, Rogue, Mage;
        public VirtualMethodDefinition_SO OnHit;
        public OverrideDefinition_SO Thorns;
        public InterfaceDefinition_SO Movable, Dashable;
        public ImplementationDefinition_SO Walk, Sprint, Blink, Teleport;
        public EnemyDefinition_SO[] Enemies;
        public LootTable_SO CommonLoot, BossLoot, VaultLoot;
        public RoomDefinition_SO LoopHall, StackFrame, CacheMiss, Vault, TerminalRoom, Kernel;
        public FloorDefinition_SO[] Floors;
        public MetaNodeDefinition_SO[] Nodes;
        public GameObject PopupPrefab;

        public static Content Build()
        {
            Content c = new Content();
            // Published before any asset is made, so it already points at this instance while
            // Build is still filling it.
            Current = c;
            // One shared sprite, handed below to every icon, player sprite, enemy sprite and
            // prefab renderer.
            c.Blank = new Sprite { name = "Blank" };

            // An inactive parent keeps every child inactive in the hierarchy, so prefabs built
            // under it run no scripts and are skipped by Session, which lists only active objects;
            // DontDestroyOnLoad keeps the holder across scene loads.
            GameObject assets = new GameObject("Assets");
            assets.SetActive(false);
            Object.DontDestroyOnLoad(assets);

            // --- Build items ---
            c.OnHit = Asset<VirtualMethodDefinition_SO>("OnHit", new { _methodName = "OnHit", _displayName = "On Hit", _description = "Called when the player is hit.", _pseudoCodeSignature = "virtual void OnHit()", _icon = c.Blank });
            // Thorns names OnHit as the method it targets, which is why OnHit is built first.
            c.Thorns = Asset<OverrideDefinition_SO>("Thorns", new { _overrideName = "Thorns", _description = "Hurts whoever hits you.", _icon = c.Blank, _targetMethod = c.OnHit, _pseudoCodeLine = "attacker.TakeDamage(3);" });

            // Each implementation gets its own name as its description and a one-second cooldown;
            // see Implementation.
            c.Walk = Implementation("Walk", "position += input * speed;");
            c.Sprint = Implementation("Sprint", "position += input * speed * 1.5f;");
            c.Blink = Implementation("Blink", "position += facing * 3;");
            c.Teleport = Implementation("Teleport", "position = cursor;");
            // Movable offers Walk and Sprint and opens Pit gates, the gate the Vault room
            // requires; Dashable offers Blink and Teleport and opens Water gates.
            c.Movable = Asset<InterfaceDefinition_SO>("IMovable", new { _interfaceName = "IMovable", _methodName = "Move", _description = "Lets the player move.", _category = InterfaceCategory.Exploration, _icon = c.Blank, _implementations = new[] { c.Walk, c.Sprint }, _opensGate = GateType.Pit });
            c.Dashable = Asset<InterfaceDefinition_SO>("IDashable", new { _interfaceName = "IDashable", _methodName = "Dash", _description = "Lets the player dash.", _category = InterfaceCategory.Combat, _icon = c.Blank, _implementations = new[] { c.Blink, c.Teleport }, _opensGate = GateType.Water });

            // Only the root Object class lists the OnHit virtual method; the three classes below
            // pass null for their methods and name Object as their parent.
            VirtualMethodEntry onHitEntry = Set(new VirtualMethodEntry(), new { _method = c.OnHit });
            c.ObjectClass = Class(c, "Object", null, new StatBlock { hp = 80, speed = 4f, damage = 4 }, new[] { onHitEntry });
            // Warrior's single passive multiplies HP by 1.25.
            c.Warrior = Class(c, "Warrior", c.ObjectClass, new StatBlock { hp = 40, damage = 4 }, null,
                Set(new PassiveEffect(), new { _name = "Armor", _description = "+25% HP", _affectedStat = StatType.HP, _multiplier = 1.25f }));
            c.Rogue = Class(c, "Rogue", c.ObjectClass, new StatBlock { speed = 2f, damage = 2 }, null);
            c.Mage = Class(c, "Mage", c.ObjectClass, new StatBlock { hp = -20, speed = 0.5f, damage = 8 }, null);

            // --- Enemies and loot ---
            c.CommonLoot = Loot("CommonLoot", new LootEntry { healAmount = 15, chance = 0.3f }, new LootEntry { commitAmount = 2, chance = 0.3f });
            // The boss table hands out the Thorns override, the Rogue class scroll and five
            // commits.
            c.BossLoot = Loot("BossLoot", new LootEntry { overrideItem = c.Thorns, chance = 1f }, new LootEntry { classScroll = c.Rogue, chance = 1f }, new LootEntry { commitAmount = 5, chance = 1f });
            // The vault hands out Teleport, one of IDashable's two implementations, plus five
            // commits.
            c.VaultLoot = Loot("VaultLoot", new LootEntry { implementation = c.Teleport, chance = 1f }, new LootEntry { commitAmount = 5, chance = 1f });

            // After the name and behaviour the arguments are, in order: hp, speed, damage, attack
            // cooldown, aggro range, attack range, commit reward and loot table. The lines below
            // pass them by position.
            EnemyDefinition_SO bug = Enemy(c, "Bug", EnemyBehaviour.Chase, hp: 10, speed: 2.5f, damage: 5, cooldown: 1f, aggro: 8f, range: 1.2f, commits: 1, c.CommonLoot);
            // With RushExplode, EnemyController deals these 15 damage once on reaching attack
            // range and then kills the enemy.
            EnemyDefinition_SO nullPointer = Enemy(c, "NullPointer", EnemyBehaviour.RushExplode, 6, 4f, 15, 1f, 7f, 1f, 2, c.CommonLoot);
            EnemyDefinition_SO daemon = Enemy(c, "Daemon", EnemyBehaviour.Patrol, 12, 2f, 5, 1f, 5f, 1.2f, 2, c.CommonLoot);
            // Static with speed 0, so it never moves, but its attack range of 4 lets it hit from
            // further away than any other enemy here.
            EnemyDefinition_SO assert = Enemy(c, "Assert", EnemyBehaviour.Static, 12, 0f, 3, 1.5f, 6f, 4f, 2, c.CommonLoot);
            // Thread is the only enemy with no loot table.
            EnemyDefinition_SO thread = Enemy(c, "Thread", EnemyBehaviour.Swarm, 4, 3f, 2, 0.8f, 9f, 1f, 1, null);
            // Ambush halves the aggro range in EnemyController, so this enemy wakes at 4 units
            // rather than 8.
            EnemyDefinition_SO heisenbug = Enemy(c, "Heisenbug", EnemyBehaviour.Ambush, 10, 3.5f, 8, 1.2f, 8f, 1.2f, 3, c.CommonLoot);
            EnemyDefinition_SO kernelPanic = Enemy(c, "KernelPanic", EnemyBehaviour.Chase, 40, 1.5f, 10, 1.5f, 10f, 1.5f, 10, c.CommonLoot);
            // The order matters: the UITest scene spawns the first six, which leaves KernelPanic
            // out.
            c.Enemies = new[] { bug, nullPointer, daemon, assert, thread, heisenbug, kernelPanic };

            // --- Rooms and floors ---
            c.LoopHall = Room("LoopHall", RoomType.Combat, null, GateType.None, Spawn(bug, 2), Spawn(daemon, 1));
            c.StackFrame = Room("StackFrame", RoomType.Combat, null, GateType.None, Spawn(thread, 3), Spawn(nullPointer, 1), Spawn(assert, 1));
            c.CacheMiss = Room("CacheMiss", RoomType.Combat, null, GateType.None, Spawn(heisenbug, 1), Spawn(bug, 1));
            c.Vault = Room("Vault", RoomType.Treasure, c.VaultLoot, GateType.Pit);
            c.TerminalRoom = Room("TerminalRoom", RoomType.Terminal, null, GateType.None);
            // The boss room spawns one KernelPanic and drops BossLoot.
            c.Kernel = Room("Kernel", RoomType.Boss, c.BossLoot, GateType.None, Spawn(kernelPanic, 1));
            // Room takes no prefab, so the terminal room's prefab is set afterward on the finished
            // asset.
            Set(c.TerminalRoom, new { _roomPrefab = TerminalRoomPrefab(c, assets.transform) });

            // Each floor picks two combat rooms from a pool of two, and repeats are possible
            // because FloorGenerator picks with replacement. Each floor also gets the Vault, the
            // terminal room and the Kernel boss room. Floor 2 passes an empty array of guaranteed
            // interfaces rather than null.
            c.Floors = new[]
            {
                Asset<FloorDefinition_SO>("Floor1", new { _floorName = "Userland", _floorNumber = 1, _transitionText = "Floor 1: Userland", _combatRooms = new[] { c.LoopHall, c.StackFrame }, _treasureRooms = new[] { c.Vault }, _terminalRoom = c.TerminalRoom, _bossRoom = c.Kernel, _combatRoomCount = 2, _treasureRoomCount = 1, _guaranteedInterfaces = new[] { c.Dashable }, _guaranteedImplementations = new[] { c.Sprint } }),
                Asset<FloorDefinition_SO>("Floor2", new { _floorName = "Kernel Space", _floorNumber = 2, _transitionText = "Floor 2: Kernel Space", _combatRooms = new[] { c.CacheMiss, c.StackFrame }, _treasureRooms = new[] { c.Vault }, _terminalRoom = c.TerminalRoom, _bossRoom = c.Kernel, _combatRoomCount = 2, _treasureRoomCount = 1, _guaranteedInterfaces = new InterfaceDefinition_SO[0], _guaranteedImplementations = new[] { c.Blink } }),
            };

            // --- Meta tree ---
            MetaNodeDefinition_SO memory = Node(c, "ExtraMemory", "+20 HP", 5, MetaNodeType.StatBoost, new { _boostStat = StatType.HP, _boostValue = 20f });
            // ExtraMemory is built first so MageClass can name it as a prerequisite. The array
            // order is the index each meta tree button passes to SelectNodeInUI in Scenes, so
            // reordering changes which node a button selects.
            c.Nodes = new[]
            {
                memory,
                Node(c, "MageClass", "Unlocks the Mage", 10, MetaNodeType.UnlockClass, new { _unlockedClass = c.Mage, _prerequisites = new[] { memory } }),
                Node(c, "ExtraSlot", "+1 interface slot", 15, MetaNodeType.SlotExpansion, new { _additionalSlots = 1 }),
                Node(c, "DashContract", "Start with IDashable", 8, MetaNodeType.StartingInterface, new { _startingInterface = c.Dashable }),
                Node(c, "SprintImpl", "Start with Sprint", 8, MetaNodeType.StartingImplementation, new { _startingImplementation = c.Sprint }),
            };

            // --- UI prefabs ---
            c.PopupPrefab = new GameObject("Popup", typeof(RectTransform));
            // Parented under the inactive holder, so the popup prefab itself never becomes active.
            c.PopupPrefab.transform.SetParent(assets.transform);
            c.PopupPrefab.AddComponent<Image>();
            // Beside the Image on its root, the popup holds one Item child carrying a TMP_Text.
            GameObject item = new GameObject("Item", typeof(RectTransform));
            item.transform.SetParent(c.PopupPrefab.transform);
            item.AddComponent<TMP_Text>();
            return c;
        }

        /// <summary>
        /// The implementation's name doubles as its description, and every implementation gets a
        /// cooldown of 1.
        /// </summary>
        private static ImplementationDefinition_SO Implementation(string name, string line) =>
            Asset<ImplementationDefinition_SO>(name, new { _implementationName = name, _description = name, _pseudoCodeLine = line, _cooldown = 1f });

        /// <summary>
        /// Every class uses the blank sprite for both its icon and its player sprite and uses its
        /// own name as its description. Passives may be an empty array and methods may be null.
        /// </summary>
        private static ClassDefinition_SO Class(Content c, string name, ClassDefinition_SO parent, StatBlock stats, VirtualMethodEntry[] methods, params PassiveEffect[] passives) =>
            Asset<ClassDefinition_SO>(name, new { _className = name, _description = name, _icon = c.Blank, _playerSprite = c.Blank, _parentClass = parent, _stats = stats, _passives = passives, _virtualMethods = methods });

        private static LootTable_SO Loot(string name, params LootEntry[] entries) => Asset<LootTable_SO>(name, new { _entries = entries });

        /// <summary>
        /// Every enemy uses the blank sprite; the commits argument is stored as the enemy's commit
        /// reward.
        /// </summary>
        private static EnemyDefinition_SO Enemy(Content c, string name, EnemyBehaviour behaviour, int hp, float speed, int damage, float cooldown, float aggro, float range, int commits, LootTable_SO loot) =>
            Asset<EnemyDefinition_SO>(name, new { _enemyName = name, _behaviour = behaviour, _hp = hp, _speed = speed, _damage = damage, _attackCooldown = cooldown, _aggroRange = aggro, _attackRange = range, _commitReward = commits, _lootTable = loot, _sprite = c.Blank });

        private static EnemySpawnEntry Spawn(EnemyDefinition_SO enemy, int count) => new EnemySpawnEntry { enemy = enemy, count = count };

        /// <summary>
        /// The gate is stored as the room's required gate, which DoorInteractable checks against
        /// the build before letting the player through.
        /// </summary>
        private static RoomDefinition_SO Room(string name, RoomType type, LootTable_SO loot, GateType gate, params EnemySpawnEntry[] spawns) =>
            Asset<RoomDefinition_SO>(name, new { _roomName = name, _roomType = type, _roomLoot = loot, _requiredGate = gate, _enemySpawns = spawns });

        /// <summary>
        /// The asset is named with a Node_ prefix. The shared fields go through Asset, then Set
        /// applies the node type's own fields from effect, so each call passes only the fields its
        /// type uses; ExtraMemory, for example, passes only _boostStat and _boostValue.
        /// </summary>
        private static MetaNodeDefinition_SO Node(Content c, string name, string description, int cost, MetaNodeType type, object effect) =>
            Set(Asset<MetaNodeDefinition_SO>("Node_" + name, new { _nodeName = name, _description = description, _cost = cost, _nodeType = type, _icon = c.Blank }), effect);

        /// <summary>
        /// Builds the terminal room as a prefab under the asset holder: a root, a Terminal child at
        /// local (4, 3), and a Prompt[E] child one unit above the terminal.
        /// </summary>
        private static GameObject TerminalRoomPrefab(Content c, Transform assets)
        {
            GameObject room = new GameObject("TerminalRoom");
            room.transform.SetParent(assets);

            GameObject terminal = new GameObject("Terminal");
            terminal.transform.SetParent(room.transform);
            terminal.transform.localPosition = new Vector3(4f, 3f);
            terminal.AddComponent<SpriteRenderer>().sprite = c.Blank;
            terminal.AddComponent<SimpleBob>();

            GameObject prompt = new GameObject("Prompt[E]");
            prompt.transform.SetParent(terminal.transform);
            prompt.transform.localPosition = new Vector3(0f, 1f);
            prompt.AddComponent<SpriteRenderer>().sprite = c.Blank;

            // The prompt object becomes the interactable's _promptUI, so it has to exist before
            // this line.
            Set(terminal.AddComponent<TerminalInteractable>(), new { _promptUI = prompt });
            return room;
        }
    }
}
