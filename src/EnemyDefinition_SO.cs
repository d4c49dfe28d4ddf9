/*
 * Holds the tuning data for one enemy type as an editor-created asset: health, speed, damage,
 * attack timing and ranges, a behaviour choice with its prefab, a commit reward, a loot table and
 * visuals. Every field is exposed only through a getter, so code that reads the asset cannot
 * change it through these properties.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewEnemy", menuName = "Inherit/Enemy")]
public class EnemyDefinition_SO : ScriptableObject
{
    [Header("Identity")]
    [SerializeField] private string _enemyName;
    [SerializeField, TextArea(2, 4)] private string _description;

    [Header("Stats")]
    [SerializeField] private int _hp;
    [SerializeField] private float _speed;
    [SerializeField] private int _damage;
    /// <summary>
    /// These defaults fill in only on newly created assets. Existing assets keep the values
    /// serialized in them.
    /// </summary>
    [SerializeField] private float _attackCooldown = 1f;
    [SerializeField] private float _aggroRange = 8f;
    [SerializeField] private float _attackRange = 1.5f;

    [Header("Behaviour")]
    [SerializeField] private EnemyBehaviour _behaviour;
    [SerializeField] private GameObject _behaviourPrefab;

    [Header("Loot")]
    [SerializeField] private int _commitReward;
    [SerializeField] private LootTable_SO _lootTable;

    [Header("Visuals")]
    [SerializeField] private Sprite _sprite;
    [SerializeField] private RuntimeAnimatorController _animator;

    public string EnemyName => _enemyName;
    public string Description => _description;
    public int HP => _hp;
    public float Speed => _speed;
    public int Damage => _damage;
    public float AttackCooldown => _attackCooldown;
    public float AggroRange => _aggroRange;
    public float AttackRange => _attackRange;
    public EnemyBehaviour Behaviour => _behaviour;
    public GameObject BehaviourPrefab => _behaviourPrefab;
    public int CommitReward => _commitReward;
    public LootTable_SO LootTable => _lootTable;
    public Sprite Sprite => _sprite;
    public RuntimeAnimatorController Animator => _animator;
}
