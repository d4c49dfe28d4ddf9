/*
 * Asset for one node of an upgrade tree: identity, cost, prerequisite nodes and a node type. It
 * also holds settings grouped by the type they apply to (stat boost, class unlock, slot expansion,
 * starting loadout) and a position for laying the node out in the tree UI. Every group is always
 * serialized. Nothing here checks which groups match _nodeType, so readers must pick the fields
 * that fit the node's type.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewMetaNode", menuName = "Inherit/Meta Node")]
public class MetaNodeDefinition_SO : ScriptableObject
{
    [Header("Identity")]
    [SerializeField] private string _nodeName;
    [TextArea(2, 4)]
    [SerializeField] private string _description;
    [SerializeField] private Sprite _icon;

    [Header("Tree Structure")]
    [SerializeField] private MetaNodeDefinition_SO[] _prerequisites;
    [SerializeField] private int _cost;

    [Header("Effect")]
    [SerializeField] private MetaNodeType _nodeType;

    [Header("Stat Boost (if StatBoost)")]
    [SerializeField] private StatType _boostStat;
    [SerializeField] private float _boostValue;

    [Header("Unlock (if UnlockClass)")]
    [SerializeField] private ClassDefinition_SO _unlockedClass;

    [Header("Slot Expansion (if SlotExpansion)")]
    [SerializeField] private int _additionalSlots = 1;

    [Header("Starting Loadout (if Starting*)")]
    [SerializeField] private InterfaceDefinition_SO _startingInterface;
    [SerializeField] private ImplementationDefinition_SO _startingImplementation;

    [Header("Position in UI Tree")]
    [SerializeField] private Vector2 _treePosition;

    public string NodeName => _nodeName;
    public string Description => _description;
    public Sprite Icon => _icon;
    public MetaNodeDefinition_SO[] Prerequisites => _prerequisites;
    public int Cost => _cost;
    public MetaNodeType NodeType => _nodeType;
    public StatType BoostStat => _boostStat;
    public float BoostValue => _boostValue;
    public ClassDefinition_SO UnlockedClass => _unlockedClass;
    public int AdditionalSlots => _additionalSlots;
    public InterfaceDefinition_SO StartingInterface => _startingInterface;
    public ImplementationDefinition_SO StartingImplementation => _startingImplementation;
    public Vector2 TreePosition => _treePosition;
}
