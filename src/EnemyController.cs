/*
 * Moves and attacks for one enemy on every physics step, reading its numbers from the definition
 * passed to Init and finding the player through PlayerController.Instance. FixedUpdate picks a
 * state from the distance to the player and sets the body's velocity for that state. The enemy
 * stays Idle until the player comes within aggro range, then is Attacking inside attack range and
 * Chasing outside it. Damage in either direction can end in Die, which raises Died and destroys
 * the object.
 */
using System;
using UnityEngine;

/// <summary>
/// Runtime logic for one enemy. Added by RoomController and SimpleEnemySpawner,
/// then run by its definition's behaviour against the player.
/// </summary>
public class EnemyController : MonoBehaviour, IDamageable
{
    private const float PATROL_DISTANCE = 2f;

    private Rigidbody2D _rb;
    private Vector2 _spawnPosition;
    private float _patrolDirection = 1f;
    private float _attackCooldownTimer;

    public EnemyDefinition_SO Definition { get; private set; }
    public EnemyState State { get; private set; }

    public int CurrentHP { get; private set; }
    public int MaxHP { get; private set; }
    public bool IsDead { get; private set; }

    public event Action<EnemyController> Died;

    private void Awake()
    {
        _rb = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Must be called after the object is placed, because the current position becomes the centre
    /// of the patrol.
    /// </summary>
    public void Init(EnemyDefinition_SO definition)
    {
        Definition = definition;
        MaxHP = definition.HP;
        CurrentHP = MaxHP;
        State = EnemyState.Idle;
        _spawnPosition = transform.position;
    }

    private void FixedUpdate()
    {
        // Nothing happens before Init or after death.
        if (IsDead || Definition == null) return;

        if (_attackCooldownTimer > 0)
            _attackCooldownTimer -= Time.deltaTime;

        PlayerController player = PlayerController.Instance;
        if (player == null || player.IsDead)
        {
            State = EnemyState.Idle;
            _rb.linearVelocity = Vector2.zero;
            return;
        }

        Vector2 toPlayer = player.transform.position - transform.position;
        float distance = toPlayer.magnitude;

        // Once aggroed, an enemy never returns to Idle while the player lives; it only switches
        // between Chasing and Attacking. A Bug, with aggro 8 and range 1.2, starts chasing at 8
        // units and attacks within 1.2.
        if (State == EnemyState.Idle && distance <= AggroRange())
            State = EnemyState.Chasing;
        if (State != EnemyState.Idle)
            State = distance <= Definition.AttackRange ? EnemyState.Attacking : EnemyState.Chasing;

        switch (State)
        {
            case EnemyState.Idle:
                // Only Patrol enemies move while idle.
                _rb.linearVelocity = Definition.Behaviour == EnemyBehaviour.Patrol ? Patrol() : Vector2.zero;
                break;

            case EnemyState.Chasing:
                // Static enemies stay put while chasing and can only hit a player who walks into
                // their attack range.
                _rb.linearVelocity = Definition.Behaviour == EnemyBehaviour.Static
                    ? Vector2.zero
                    : toPlayer.normalized * Definition.Speed;
                break;

            case EnemyState.Attacking:
                _rb.linearVelocity = Vector2.zero;
                Attack(player);
                break;
        }
    }

    private float AggroRange()
    {
        // Ambush halves the range; with aggro 8, for example, the enemy wakes at 4 units.
        return Definition.Behaviour == EnemyBehaviour.Ambush ? Definition.AggroRange * 0.5f : Definition.AggroRange;
    }

    private Vector2 Patrol()
    {
        // The enemy walks right until it is 2 units right of its spawn, then left until it is 2
        // units left of it, and so on.
        float offset = transform.position.x - _spawnPosition.x;
        if (offset * _patrolDirection >= PATROL_DISTANCE)
            _patrolDirection = -_patrolDirection;
        return Vector2.right * (_patrolDirection * Definition.Speed);
    }

    private void Attack(IDamageable target)
    {
        // RushExplode ignores the cooldown: the enemy hits once and then dies.
        if (Definition.Behaviour == EnemyBehaviour.RushExplode)
        {
            target.TakeDamage(Definition.Damage, gameObject);
            Die();
            return;
        }

        if (_attackCooldownTimer > 0) return;
        // The timer restarts on each hit and counts down in FixedUpdate, so a cooldown of 1 allows
        // at most one hit per second.
        _attackCooldownTimer = Definition.AttackCooldown;
        target.TakeDamage(Definition.Damage, gameObject);
    }

    public void TakeDamage(int damage, GameObject source)
    {
        if (IsDead) return;

        CurrentHP = Mathf.Max(0, CurrentHP - damage);
        if (CurrentHP <= 0)
            Die();
    }

    /// <summary>
    /// IsDead is set first so that later TakeDamage and FixedUpdate calls return at once; Died
    /// fires before Destroy so listeners still see the enemy.
    /// </summary>
    private void Die()
    {
        IsDead = true;
        _rb.linearVelocity = Vector2.zero;
        Died?.Invoke(this);
        Destroy(gameObject);
    }
}
