/*
 * Asset describing one concrete ability that can fill an interface. It holds a display identity, a
 * prefab carrying its behaviour, cooldown and duration values, two strings for the pseudo code
 * view, and an effect sprite and colour. It carries no logic; other code reads these values
 * through the getter properties.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewImplementation", menuName = "Inherit/Implementation")]
public class ImplementationDefinition_SO : ScriptableObject
{
    [Header("Identity")]
    [SerializeField] private string _implementationName;
    [TextArea(2, 4)]
    [SerializeField] private string _description;
    [SerializeField] private Sprite _icon;

    [Header("Ability")]
    [SerializeField] private GameObject _behaviourPrefab;
    /// <summary>
    /// No unit or range is enforced here for either cooldown or duration, and both default to 0.
    /// </summary>
    [SerializeField] private float _cooldown;
    [SerializeField] private float _duration;

    [Header("Pseudo Code")]
    [SerializeField] private string _pseudoCodeLine;
    [SerializeField] private string _pseudoCodeBody;

    [Header("Visuals")]
    [SerializeField] private Sprite _effectSprite;
    /// <summary>
    /// Defaults to white rather than the zero colour, which would be fully transparent black.
    /// </summary>
    [SerializeField] private Color _effectColor = Color.white;

    public string ImplementationName => _implementationName;
    public string Description => _description;
    public Sprite Icon => _icon;
    public GameObject BehaviourPrefab => _behaviourPrefab;
    public float Cooldown => _cooldown;
    public float Duration => _duration;
    public string PseudoCodeLine => _pseudoCodeLine;
    public string PseudoCodeBody => _pseudoCodeBody;
    public Sprite EffectSprite => _effectSprite;
    public Color EffectColor => _effectColor;
}
