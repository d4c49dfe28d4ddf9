/*
 * Keeps unlock purchases across runs and turns unlocked nodes into stat bonuses and starting
 * content, which CompilationManager.StartNewRun reads. Init loads the save, rebuilds the unlocked
 * set, recalculates bonuses and subscribes to MetaTreeUI. TryPurchase spends commits, records the
 * node, recalculates, saves and raises ProgressionChanged. Nodes are identified by asset name, so
 * renaming a node asset loses its saved unlock. The Bonus properties and lists are derived and are
 * rebuilt from scratch on each recalculation.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Permanent meta-progression that persists between runs.
/// Players spend commits on unlocks.
/// Progress is saved to PlayerPrefs as JSON.
/// </summary>
public class MetaProgressionManager : MonoBehaviour
{
    public static MetaProgressionManager Instance { get; private set; }

    [Header("All Meta Nodes")]
    [SerializeField] private MetaNodeDefinition_SO[] _allNodes;

    // --- Saved state ---
    private MetaSaveData _saveData = new MetaSaveData();
    /// <summary>
    /// Mirrors _saveData.unlockedNodeIds for fast lookup; both must be updated together, as
    /// TryPurchase and Load do.
    /// </summary>
    private HashSet<string> _unlockedSet = new HashSet<string>();
    /// <summary>
    /// Changing this key leaves existing saves unread.
    /// </summary>
    private const string SAVE_KEY = "meta_progression";

    // --- Run-time accumulated bonuses from unlocked nodes ---
    public int BonusHP { get; private set; }
    public float BonusSpeed { get; private set; }
    public int BonusDamage { get; private set; }
    public int BonusSlots { get; private set; }
    /// <summary>
    /// These lists are cleared and refilled in place, so callers holding them see each
    /// recalculation.
    /// </summary>
    public List<ClassDefinition_SO> UnlockedClasses { get; private set; } = new List<ClassDefinition_SO>();
    public List<InterfaceDefinition_SO> StartingInterfaces { get; private set; } = new List<InterfaceDefinition_SO>();
    public List<ImplementationDefinition_SO> StartingImplementations { get; private set; } = new List<ImplementationDefinition_SO>();

    public event System.Action ProgressionChanged;

    public int TotalCommits => _saveData.totalCommits;

    private void Awake() { Instance = this; }

    public void Init()
    {
        // Load must come first, because RecalculateBonuses reads the unlocked set it builds.
        Load();
        RecalculateBonuses();
        SubscribeUI();
    }

    // --- Commit management ---

    public void AddCommits(int amount)
    {
        // The amount is added as given, including negative values, and saved at once.
        _saveData.totalCommits += amount;
        Save();

        MetaTreeUI ui = UIManager.Instance.Get<MetaTreeUI>();
        // The label is refreshed only while the tree is open; opening it later refreshes through
        // Shown.
        if (ui.IsActive)
            ui.SetCommitCount(_saveData.totalCommits);
    }

    // --- Node queries ---

    public bool IsUnlocked(MetaNodeDefinition_SO node)
    {
        return _unlockedSet.Contains(node.name);
    }

    /// <summary>
    /// A node is purchasable when it is not owned, affordable and all its prerequisites are
    /// unlocked; a null prerequisite array counts as none. Example: cost 5 with 4 commits returns
    /// false.
    /// </summary>
    public bool CanPurchase(MetaNodeDefinition_SO node)
    {
        if (IsUnlocked(node)) return false;
        if (_saveData.totalCommits < node.Cost) return false;
        if (node.Prerequisites != null)
        {
            foreach (MetaNodeDefinition_SO prereq in node.Prerequisites)
            {
                if (!IsUnlocked(prereq)) return false;
            }
        }
        return true;
    }

    public bool TryPurchase(MetaNodeDefinition_SO node)
    {
        if (!CanPurchase(node)) return false;

        _saveData.totalCommits -= node.Cost;
        // CanPurchase has already rejected owned nodes, so the name is never added twice here.
        _saveData.unlockedNodeIds.Add(node.name);
        _unlockedSet.Add(node.name);
        RecalculateBonuses();
        Save();

        ProgressionChanged?.Invoke();
        return true;
    }

    // --- Recalculate run bonuses ---

    private void RecalculateBonuses()
    {
        // Everything is reset before summing, so repeated calls do not stack bonuses.
        BonusHP = 0;
        BonusSpeed = 0f;
        BonusDamage = 0;
        BonusSlots = 0;
        UnlockedClasses.Clear();
        StartingInterfaces.Clear();
        StartingImplementations.Clear();

        foreach (MetaNodeDefinition_SO node in _allNodes)
        {
            if (!IsUnlocked(node)) continue;

            switch (node.NodeType)
            {
                case MetaNodeType.StatBoost:
                    switch (node.BoostStat)
                    {
                        // HP and damage are rounded per node, so two +1.4 HP nodes give 1 + 1 = 2
                        // rather than 3; speed is summed unrounded.
                        case StatType.HP: BonusHP += Mathf.RoundToInt(node.BoostValue); break;
                        case StatType.Speed: BonusSpeed += node.BoostValue; break;
                        case StatType.Damage: BonusDamage += Mathf.RoundToInt(node.BoostValue); break;
                    }
                    break;

                case MetaNodeType.UnlockClass:
                    if (node.UnlockedClass != null) UnlockedClasses.Add(node.UnlockedClass);
                    break;

                case MetaNodeType.SlotExpansion:
                    BonusSlots += node.AdditionalSlots;
                    break;

                case MetaNodeType.StartingInterface:
                    if (node.StartingInterface != null) StartingInterfaces.Add(node.StartingInterface);
                    break;

                case MetaNodeType.StartingImplementation:
                    if (node.StartingImplementation != null) StartingImplementations.Add(node.StartingImplementation);
                    break;
            }
        }
    }

    // --- UI wiring ---

    private void SubscribeUI()
    {
        MetaTreeUI ui = UIManager.Instance.Get<MetaTreeUI>();
        ui.PurchaseClicked += OnPurchaseClicked;
        ui.Shown += RefreshMetaTreeUI;
    }

    private void OnPurchaseClicked(int nodeIndex)
    {
        // The UI's node index must follow the order of the inspector array.
        if (nodeIndex < 0 || nodeIndex >= _allNodes.Length) return;
        MetaNodeDefinition_SO node = _allNodes[nodeIndex];
        if (TryPurchase(node))
        {
            MetaTreeUI ui = UIManager.Instance.Get<MetaTreeUI>();
            ui.SetCommitCount(_saveData.totalCommits);
            ui.DeselectNode();
        }
    }

    public void RefreshMetaTreeUI()
    {
        MetaTreeUI ui = UIManager.Instance.Get<MetaTreeUI>();
        ui.SetCommitCount(_saveData.totalCommits);
    }

    // --- UI can request node info ---

    public void SelectNodeInUI(int index)
    {
        if (index < 0 || index >= _allNodes.Length) return;
        MetaNodeDefinition_SO node = _allNodes[index];
        MetaTreeUI ui = UIManager.Instance.Get<MetaTreeUI>();
        // The purchasable flag is evaluated now and is not updated if commits change while the
        // node stays selected.
        ui.SelectNode(index, node.NodeName, node.Description, node.Cost, CanPurchase(node));
    }

    public MetaNodeDefinition_SO[] AllNodes => _allNodes;

    // --- Persistence ---

    private void Save()
    {
        string json = JsonUtility.ToJson(_saveData);
        PlayerPrefs.SetString(SAVE_KEY, json);
        PlayerPrefs.Save();
    }

    private void Load()
    {
        // A missing or empty save starts from fresh data with zero commits.
        string json = PlayerPrefs.GetString(SAVE_KEY, "");
        if (!string.IsNullOrEmpty(json))
            _saveData = JsonUtility.FromJson<MetaSaveData>(json);
        else
            _saveData = new MetaSaveData();

        // Rebuilt from the loaded list; duplicate names collapse into one entry.
        _unlockedSet = new HashSet<string>(_saveData.unlockedNodeIds);
    }

    public void ResetProgress()
    {
        _saveData = new MetaSaveData();
        _unlockedSet.Clear();
        RecalculateBonuses();
        Save();
        ProgressionChanged?.Invoke();
    }

    private void OnDestroy()
    {
        // Handles the UI manager already being gone during teardown.
        MetaTreeUI ui = UIManager.Instance?.Get<MetaTreeUI>();
        if (ui != null) ui.PurchaseClicked -= OnPurchaseClicked;
        if (ui != null) ui.Shown -= RefreshMetaTreeUI;
    }
}

/// <summary>
/// Serialized with JsonUtility, which reads public fields of Serializable classes.
/// </summary>
[System.Serializable]
public class MetaSaveData
{
    public int totalCommits;
    public List<string> unlockedNodeIds = new List<string>();
}
