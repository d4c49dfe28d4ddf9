/*
 * Turns the run's build into stats and drives the screens that edit it. StartNewRun clears the
 * build, fills found classes, interfaces and implementations from MetaProgressionManager (or from
 * inspector fallbacks), then opens InitialCompileUI. Its confirmation callbacks pick a class and
 * an IMovable implementation and end in Compile. Compile recalculates CompiledStats, raises
 * Compiled and pushes the class name, HP and ability icons to the HUD. Loot methods add to the
 * found lists without duplicates and announce through LootAcquired and the popup queue. Init must
 * run once UIManager.Instance can hand out the panels, because SubscribeUI fetches them
 * immediately.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CompilationManager : MonoBehaviour
{
    /// <summary>
    /// The build object is never reassigned; StartNewRun empties it in place, so references to it
    /// held elsewhere stay valid across runs.
    /// </summary>
    public PlayerBuild Build { get; private set; } = new PlayerBuild();
    /// <summary>
    /// Snapshot that only Compile replaces; later edits to Build (equipping, overrides, class
    /// changes) are not reflected here until Compile runs again.
    /// </summary>
    public CompiledStats CurrentStats { get; private set; } = new CompiledStats();

    /// <summary>
    /// These fallbacks are used only when meta progression supplies nothing of that kind.
    /// </summary>
    [Header("Fallback (if no meta unlocks)")]
    [SerializeField] private ClassDefinition_SO _defaultClass;
    [SerializeField] private InterfaceDefinition_SO _defaultInterface;
    [SerializeField] private ImplementationDefinition_SO _defaultImplementation;

    /// <summary>
    /// Assigned in Awake, so the last instance to wake becomes the one reachable from other code.
    /// </summary>
    public static CompilationManager Instance { get; private set; }
    public event System.Action<CompiledStats> Compiled;
    public event System.Action<string, Sprite> LootAcquired;

    private void Awake() { Instance = this; }

    public void Init()
    {
        SubscribeUI();
    }

    // --- Run setup ---

    public void StartNewRun()
    {
        Build.Clear();

        // Seed from meta progression
        MetaProgressionManager meta = MetaProgressionManager.Instance;
        // Base capacity of two plus meta slot nodes, e.g. BonusSlots 1 gives three equippable
        // interfaces.
        Build.maxInterfaceSlots = 2 + meta.BonusSlots;

        // Classes from meta (or fallback)
        List<ClassDefinition_SO> classes = meta.UnlockedClasses;
        // UnlockedClasses hands back the meta manager's own list, so the fallback class is added
        // to that list too until meta recalculates its bonuses.
        if (classes.Count == 0 && _defaultClass != null)
            classes.Add(_defaultClass);
        Build.foundClasses.AddRange(classes);

        // Interfaces from meta
        foreach (InterfaceDefinition_SO iface in meta.StartingInterfaces)
            Build.foundInterfaces.Add(iface);
        // The fallback interface is added only when meta provided no starting interfaces at all.
        if (Build.foundInterfaces.Count == 0 && _defaultInterface != null)
            Build.foundInterfaces.Add(_defaultInterface);

        // Implementations from meta
        foreach (ImplementationDefinition_SO impl in meta.StartingImplementations)
            Build.foundImplementations.Add(impl);
        if (Build.foundImplementations.Count == 0 && _defaultImplementation != null)
            Build.foundImplementations.Add(_defaultImplementation);

        // The player must pick a class before the run can continue; that choice arrives through
        // OnInitialClassConfirmed.
        SetupInitialCompileUI();
    }

    // --- Initial Compile ---

    private void SetupInitialCompileUI()
    {
        InitialCompileUI ui = UIManager.Instance.Get<InitialCompileUI>();

        // The names keep foundClasses order, so the index the UI returns maps straight back into
        // foundClasses.
        List<string> classNames = Build.foundClasses.Select(c => c.ClassName).ToList();
        ui.SetClassOptions("Выберите класс:", classNames);
        ui.ShowStep(0);
    }

    private void OnInitialClassConfirmed(int index)
    {
        // An out-of-range index is ignored and leaves the class unset, with the UI still on the
        // class step.
        if (index < 0 || index >= Build.foundClasses.Count) return;
        Build.currentClass = Build.foundClasses[index];

        // Auto-pick IMovable if available, then let player choose implementation
        InterfaceDefinition_SO movable = Build.foundInterfaces.FirstOrDefault(i => i.InterfaceName == "IMovable");
        // IMovable is found by its exact name string; without it, step 1 is skipped and the run
        // compiles with no interface slots.
        if (movable != null)
        {
            // Options are the interface's implementations that the build has found.
            // OnInitialImplConfirmed rebuilds this same list to resolve the chosen index, so
            // foundImplementations must not change in between.
            List<string> implNames = GetAvailableImplementations(movable).Select(i => i.ImplementationName).ToList();
            InitialCompileUI ui = UIManager.Instance.Get<InitialCompileUI>();
            ui.SetImplementationOptions("Выберите интерфейс:", implNames);
            ui.ShowStep(1);
        }
        else
        {
            FinishInitialCompile();
        }
    }

    private void OnInitialImplConfirmed(int index)
    {
        InterfaceDefinition_SO movable = Build.foundInterfaces.FirstOrDefault(i => i.InterfaceName == "IMovable");
        if (movable != null)
        {
            List<ImplementationDefinition_SO> impls = GetAvailableImplementations(movable);
            // An invalid index equips nothing but still finishes the initial compile.
            if (index >= 0 && index < impls.Count)
                Build.interfaceSlots.Add(new InterfaceSlot(movable, impls[index]));
        }

        FinishInitialCompile();
    }

    private void FinishInitialCompile()
    {
        // Compile runs first so stats and HUD are ready before GameManager moves the game on.
        Compile();
        GameManager.Instance.FinishInitialCompile();
    }

    // --- Code Editor ---

    private void RefreshCodeEditor()
    {
        CodeEditorUI terminal = UIManager.Instance.Get<CodeEditorUI>();
        // Updates are skipped while the editor is hidden; the Shown event triggers a refresh when
        // it opens.
        if (!terminal.IsActive) return;

        List<string> classNames = Build.foundClasses.Select(c => c.ClassName).ToList();
        // With no class chosen yet, the first entry is shown as selected.
        int selected = Build.currentClass != null ? Build.foundClasses.IndexOf(Build.currentClass) : 0;
        terminal.SetAvailableClasses(classNames, selected);

        // Preview only: CurrentStats is not replaced, so the editor shows prospective values until
        // Compile is clicked.
        CompiledStats stats = CalculateStats();
        terminal.SetStats(stats.hp, stats.speed, stats.damage);
        terminal.SetPseudoCode(PseudoCodeGenerator.Generate(Build, stats));
    }

    private void OnCodeEditorClassSelected(int index)
    {
        if (index < 0 || index >= Build.foundClasses.Count) return;
        Build.currentClass = Build.foundClasses[index];
        // Changing the class here affects the preview only; gameplay stats change after Compile.
        RefreshCodeEditor();
    }

    private void OnCompileClicked()
    {
        Compile();
        GameManager.Instance.CloseTerminal();
    }

    public void Compile()
    {
        CurrentStats = CalculateStats();
        // Subscribers receive the same object now held in CurrentStats.
        Compiled?.Invoke(CurrentStats);

        InGameHUD hud = UIManager.Instance.Get<InGameHUD>();
        hud.SetClassName(Build.currentClass != null ? Build.currentClass.ClassName : "Object");
        // Current and maximum HP are both set to the compiled value, so every compile shows HP as
        // full.
        hud.UpdateHP(CurrentStats.hp, CurrentStats.hp);

        // The HUD has five fixed ability positions keyed "1" to "5". Positions past the equipped
        // count are cleared, and slots beyond the fifth get no HUD entry.
        for (int i = 0; i < 5; i++)
        {
            if (i < Build.interfaceSlots.Count)
            {
                InterfaceSlot slot = Build.interfaceSlots[i];
                // The equipped implementation's icon wins; the interface's own icon is used when
                // no implementation is set.
                Sprite icon = slot.activeImplementation != null ? slot.activeImplementation.Icon : slot.interfaceDefinition.Icon;
                hud.SetAbilitySlot(i, icon, (i + 1).ToString());
            }
            else
            {
                hud.ClearAbilitySlot(i);
            }
        }
    }

    /// <summary>
    /// Order is class base stats, then meta flat bonuses, then passives. Example: class HP 100 plus
    /// meta +20 gives 120; a passive with multiplier 1.5 and flat 10 gives RoundToInt(190) = 190.
    /// With no class, stats start at zero and get only meta bonuses and no passives.
    /// </summary>
    private CompiledStats CalculateStats()
    {
        CompiledStats stats = new CompiledStats();

        if (Build.currentClass != null)
        {
            StatBlock baseStats = Build.currentClass.GetTotalStats();
            stats.hp = baseStats.hp;
            stats.speed = baseStats.speed;
            stats.damage = baseStats.damage;
            stats.activeClass = Build.currentClass;
            CollectPassives(Build.currentClass, stats.activePassives);
        }

        MetaProgressionManager meta = MetaProgressionManager.Instance;
        stats.hp += meta.BonusHP;
        stats.speed += meta.BonusSpeed;
        stats.damage += meta.BonusDamage;

        foreach (PassiveEffect p in stats.activePassives)
        {
            switch (p.AffectedStat)
            {
                // Each passive works on the running value, so order matters. For HP 120, A(×1.5,
                // +0) then B(×1, +10) gives 190, while B then A gives 195. HP and damage are
                // rounded after each passive; speed stays fractional.
                case StatType.HP: stats.hp = Mathf.RoundToInt(stats.hp * p.Multiplier + p.FlatBonus); break;
                case StatType.Speed: stats.speed = stats.speed * p.Multiplier + p.FlatBonus; break;
                case StatType.Damage: stats.damage = Mathf.RoundToInt(stats.damage * p.Multiplier + p.FlatBonus); break;
            }
        }

        // The list is new, but the InterfaceSlot objects are shared with Build, so a later
        // ChangeImplementation also shows up in this snapshot.
        stats.activeSlots.AddRange(Build.interfaceSlots);

        // Overrides are copied into a new dictionary, so later SetOverride or RemoveOverride calls
        // do not alter this snapshot.
        foreach (KeyValuePair<VirtualMethodDefinition_SO, OverrideDefinition_SO> o in Build.overrides)
            stats.activeOverrides[o.Key] = o.Value;

        return stats;
    }

    private void CollectPassives(ClassDefinition_SO classDef, List<PassiveEffect> list)
    {
        // The parent is visited first, so ancestor passives come before the derived class's and
        // are applied earlier.
        if (classDef.ParentClass != null) CollectPassives(classDef.ParentClass, list);
        if (classDef.Passives != null) list.AddRange(classDef.Passives);
    }

    // --- Loot granting ---

    public void AddClassScroll(ClassDefinition_SO classDef)
    {
        // Duplicates are ignored silently, with no loot notification.
        if (Build.foundClasses.Contains(classDef)) return;
        Build.foundClasses.Add(classDef);
        NotifyLoot("Class: " + classDef.ClassName, classDef.Icon);
    }

    public void AddInterfaceContract(InterfaceDefinition_SO iface)
    {
        if (Build.foundInterfaces.Contains(iface)) return;
        Build.foundInterfaces.Add(iface);
        NotifyLoot("Interface: " + iface.InterfaceName, iface.Icon);
    }

    public void AddImplementation(ImplementationDefinition_SO impl)
    {
        if (Build.foundImplementations.Contains(impl)) return;
        Build.foundImplementations.Add(impl);
        NotifyLoot("Impl: " + impl.ImplementationName, impl.Icon);
    }

    public void AddOverride(OverrideDefinition_SO ovr)
    {
        if (Build.foundOverrides.Contains(ovr)) return;
        Build.foundOverrides.Add(ovr);
        NotifyLoot("Override: " + ovr.OverrideName, ovr.Icon);
    }

    private void NotifyLoot(string name, Sprite icon)
    {
        // Listeners hear about the loot before the popup is queued.
        LootAcquired?.Invoke(name, icon);
        UIManager.Instance.Get<LootPopupUI>().Enqueue(icon, name);
    }

    // --- Queries ---

    public List<ImplementationDefinition_SO> GetAvailableImplementations(InterfaceDefinition_SO iface)
    {
        List<ImplementationDefinition_SO> available = new List<ImplementationDefinition_SO>();
        // The result follows the interface's implementation order, not the order in which
        // implementations were found.
        foreach (ImplementationDefinition_SO impl in iface.Implementations)
        {
            if (Build.foundImplementations.Contains(impl))
                available.Add(impl);
        }
        return available;
    }

    public List<OverrideDefinition_SO> GetAvailableOverrides(VirtualMethodDefinition_SO method)
    {
        // Matches overrides by reference to the target method asset.
        return Build.foundOverrides.Where(o => o.TargetMethod == method).ToList();
    }

    public bool HasGateAccess(GateType gate)
    {
        // GateType.None is always passable; any other gate needs an equipped interface that opens
        // it.
        if (gate == GateType.None) return true;
        return Build.interfaceSlots.Any(slot => slot.interfaceDefinition.OpensGate == gate);
    }

    public bool HasFreeSlot() { return Build.interfaceSlots.Count < Build.maxInterfaceSlots; }

    /// <summary>
    /// Fails when every slot is full or the interface is already equipped. The implementation is
    /// not checked against the found list. Nothing is recompiled, so stats and HUD change only
    /// after Compile.
    /// </summary>
    public bool EquipInterface(InterfaceDefinition_SO iface, ImplementationDefinition_SO impl)
    {
        if (!HasFreeSlot()) return false;
        if (Build.interfaceSlots.Any(s => s.interfaceDefinition == iface)) return false;
        Build.interfaceSlots.Add(new InterfaceSlot(iface, impl));
        return true;
    }

    public bool UnequipInterface(InterfaceDefinition_SO iface)
    {
        InterfaceSlot slot = Build.interfaceSlots.FirstOrDefault(s => s.interfaceDefinition == iface);
        if (slot == null) return false;
        Build.interfaceSlots.Remove(slot);
        return true;
    }

    public bool ChangeImplementation(InterfaceDefinition_SO iface, ImplementationDefinition_SO newImpl)
    {
        InterfaceSlot slot = Build.interfaceSlots.FirstOrDefault(s => s.interfaceDefinition == iface);
        if (slot == null) return false;
        // The new implementation is not validated and may be null, in which case the HUD falls
        // back to the interface icon.
        slot.activeImplementation = newImpl;
        return true;
    }

    public void SetOverride(VirtualMethodDefinition_SO method, OverrideDefinition_SO ovr)
    {
        // The indexer replaces any override already set for this method.
        Build.overrides[method] = ovr;
    }

    public void RemoveOverride(VirtualMethodDefinition_SO method)
    {
        // Removing a method with no override is a no-op.
        Build.overrides.Remove(method);
    }

    // --- UI wiring ---

    private void SubscribeUI()
    {
        InitialCompileUI initial = UIManager.Instance.Get<InitialCompileUI>();
        initial.ClassConfirmed += OnInitialClassConfirmed;
        initial.ImplementationConfirmed += OnInitialImplConfirmed;

        CodeEditorUI terminal = UIManager.Instance.Get<CodeEditorUI>();
        terminal.ClassSelected += OnCodeEditorClassSelected;
        terminal.CompileClicked += OnCompileClicked;
        terminal.Shown += RefreshCodeEditor;
    }

    private void OnDestroy()
    {
        UIManager ui = UIManager.Instance;
        // Guards teardown order where the UI manager is destroyed before this component.
        if (ui == null) return;

        InitialCompileUI initial = ui.Get<InitialCompileUI>();
        if (initial != null)
        {
            initial.ClassConfirmed -= OnInitialClassConfirmed;
            initial.ImplementationConfirmed -= OnInitialImplConfirmed;
        }

        CodeEditorUI terminal = ui.Get<CodeEditorUI>();
        if (terminal != null)
        {
            terminal.ClassSelected -= OnCodeEditorClassSelected;
            terminal.CompileClicked -= OnCompileClicked;
            terminal.Shown -= RefreshCodeEditor;
        }
    }
}

/// <summary>
/// Output of CalculateStats: numbers plus the class, passives, slots and overrides they came from.
/// Each calculation builds fresh collections.
/// </summary>
public class CompiledStats
{
    public int hp;
    public float speed;
    public int damage;
    public ClassDefinition_SO activeClass;
    public List<PassiveEffect> activePassives = new List<PassiveEffect>();
    public List<InterfaceSlot> activeSlots = new List<InterfaceSlot>();
    public Dictionary<VirtualMethodDefinition_SO, OverrideDefinition_SO> activeOverrides = new Dictionary<VirtualMethodDefinition_SO, OverrideDefinition_SO>();
}
