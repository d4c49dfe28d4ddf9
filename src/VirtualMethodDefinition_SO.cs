/*
 * Asset describing one overridable method: its internal and display names, a description, a pseudo
 * code signature and an icon. It only stores data, and override assets point to it as their
 * target.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewVirtualMethod", menuName = "Inherit/Virtual Method")]
public class VirtualMethodDefinition_SO : ScriptableObject
{
    [SerializeField] private string _methodName;
    [SerializeField] private string _displayName;
    [TextArea(2, 4)]
    [SerializeField] private string _description;
    [SerializeField] private string _pseudoCodeSignature;
    [SerializeField] private Sprite _icon;

    public string MethodName => _methodName;
    public string DisplayName => _displayName;
    public string Description => _description;
    public string PseudoCodeSignature => _pseudoCodeSignature;
    public Sprite Icon => _icon;
}
