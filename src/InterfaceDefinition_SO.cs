/*
 * Asset describing an interface the player can equip: its names, description, category and icon,
 * the Input System action that triggers it, the implementations that may fill it and the gate type
 * it opens. Only data lives here, and the getters hand the stored references straight out.
 */
using UnityEngine;
using UnityEngine.InputSystem;

[CreateAssetMenuAttribute(fileName = "NewInterface", menuName = "Inherit/Interface")]
public class InterfaceDefinition_SO : ScriptableObject
{
    [Header("Identity")]
    [SerializeField] private string _interfaceName;
    [SerializeField] private string _methodName;
    [TextArea(2, 4)]
    [SerializeField] private string _description;
    [SerializeField] private InterfaceCategory _category;
    [SerializeField] private Sprite _icon;

    [Header("Input")]
    [SerializeField] private InputAction _inputAction;

    [Header("Implementations")]
    [SerializeField] private ImplementationDefinition_SO[] _implementations;

    [Header("Gate")]
    [SerializeField] private GateType _opensGate;

    public string InterfaceName => _interfaceName;
    public string MethodName => _methodName;
    public string Description => _description;
    public InterfaceCategory Category => _category;
    public Sprite Icon => _icon;
    public InputAction InputAction => _inputAction;
    public ImplementationDefinition_SO[] Implementations => _implementations;
    public GateType OpensGate => _opensGate;
}
