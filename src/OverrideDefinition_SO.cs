/*
 * Asset describing an override: display identity, the virtual method definition it targets, a
 * prefab holding the replacement behaviour and two pseudo code strings for the editor view. It
 * carries data only and links to its method by direct asset reference.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewOverride", menuName = "Inherit/Override")]
public class OverrideDefinition_SO : ScriptableObject
{
    [Header("Identity")]
    [SerializeField] private string _overrideName;
    [TextArea(2, 4)]
    [SerializeField] private string _description;
    [SerializeField] private Sprite _icon;

    [Header("Target")]
    [SerializeField] private VirtualMethodDefinition_SO _targetMethod;

    [Header("Behaviour")]
    [SerializeField] private GameObject _behaviourPrefab;

    [Header("Pseudo Code")]
    [SerializeField] private string _pseudoCodeLine;
    [SerializeField] private string _pseudoCodeBody;

    public string OverrideName => _overrideName;
    public string Description => _description;
    public Sprite Icon => _icon;
    public VirtualMethodDefinition_SO TargetMethod => _targetMethod;
    public GameObject BehaviourPrefab => _behaviourPrefab;
    public string PseudoCodeLine => _pseudoCodeLine;
    public string PseudoCodeBody => _pseudoCodeBody;
}
