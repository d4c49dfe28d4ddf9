/*
 * Defines a character class as an editor-created asset: name, description, icon, colour, stats,
 * passives, virtual method entries, visuals and a pseudo-code template, plus an optional parent
 * class. GetTotalStats and GetDepth both recurse through the parent link, so the chain of parents
 * works as an inheritance hierarchy whose stat blocks add together.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewClass", menuName = "Inherit/Class")]
public class ClassDefinition_SO : ScriptableObject
{
    [Header("Identity")]
    [SerializeField] private string _className;
    [SerializeField, TextArea(2, 4)] private string _description;
    [SerializeField] private Sprite _icon;
    [SerializeField] private Color _themeColor = Color.white;

    [Header("Inheritance")]
    [SerializeField] private ClassDefinition_SO _parentClass;

    [Header("Stats")]
    [SerializeField] private StatBlock _stats;

    [Header("Passives")]
    [SerializeField] private PassiveEffect[] _passives;

    [Header("Virtual Methods")]
    [SerializeField] private VirtualMethodEntry[] _virtualMethods;

    [Header("Visuals")]
    [SerializeField] private Sprite _playerSprite;
    [SerializeField] private RuntimeAnimatorController _animator;

    [Header("Pseudo Code")]
    [SerializeField] private string _pseudoCodeTemplate;

    public string ClassName => _className;
    public string Description => _description;
    public Sprite Icon => _icon;
    public Color ThemeColor => _themeColor;
    public ClassDefinition_SO ParentClass => _parentClass;
    public StatBlock Stats => _stats;
    public PassiveEffect[] Passives => _passives;
    public VirtualMethodEntry[] VirtualMethods => _virtualMethods;
    public Sprite PlayerSprite => _playerSprite;
    public RuntimeAnimatorController Animator => _animator;
    public string PseudoCodeTemplate => _pseudoCodeTemplate;

    /// <summary>Walks up the class hierarchy and accumulates all StatBlocks.</summary>
    public StatBlock GetTotalStats()
    {
        // Combines this class's block with the parent's full total, so a three-level chain sums
        // all three blocks through StatBlock's addition operator.
        StatBlock total = _stats;
        if (_parentClass != null)
            total += _parentClass.GetTotalStats();
        return total;
    }

    /// <summary>How deep in the chain this class sits (0 = base Object).</summary>
    public int GetDepth()
    {
        // Example: a class with no parent gives 0, its child gives 1, and that child's child gives
        // 2.
        if (_parentClass == null) return 0;
        return _parentClass.GetDepth() + 1;
    }
}

/// <summary>
/// Pairs a virtual method definition with a default behaviour prefab. It is serializable so the
/// array on the class asset can be edited inline.
/// </summary>
[System.Serializable]
public class VirtualMethodEntry
{
    [SerializeField] private VirtualMethodDefinition_SO _method;
    [SerializeField] private GameObject _defaultBehaviourPrefab;

    public VirtualMethodDefinition_SO Method => _method;
    public GameObject DefaultBehaviourPrefab => _defaultBehaviourPrefab;
}
