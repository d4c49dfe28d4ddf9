/*
 * Drives the player character: input events from InputController set the movement vector and
 * trigger the attack, dash and interact actions, Update counts down the timers and FixedUpdate
 * turns the movement vector into Rigidbody2D velocity. One invincibility timer is shared by
 * post-hit protection and dashing, and it also drives the sprite flicker. Base inspector stats are
 * copied into the runtime properties in Awake, and each CompilationManager Compiled event replaces
 * them and fully heals and revives the player. Damage and healing raise HPChanged and refresh the
 * in-game HUD, and reaching zero HP ends the run through RunManager or GameManager.
 */
using System;
using UnityEngine;

/// <summary>
/// The player. Lives in the gameplay scene.
///
/// Movement and abilities read from CompilationManager's latest CompiledStats.
/// Handles movement, attack, dash and interaction input.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(CircleCollider2D))]
public class PlayerController : MonoBehaviour, IDamageable, IHealable
{
    // ------------------------------------------------------------------
    // Inspector
    // ------------------------------------------------------------------
    [Header("Base Stats")]
    [SerializeField] private int _baseMaxHP = 100;
    [SerializeField] private float _baseSpeed = 5f;
    /// <summary>
    /// Left at 0 unless set in the inspector; PerformAttack still deals at least 1 damage per hit.
    /// </summary>
    [SerializeField] private int _baseDamage;

    [Header("Attack")]
    [SerializeField] private float _attackRange = 1.5f;
    [SerializeField] private float _attackCooldown = 0.4f;

    [Header("Dash")]
    [SerializeField] private float _dashForce = 15f;
    /// <summary>
    /// One value sets two things: how long FixedUpdate leaves the dash velocity alone, and how long
    /// the dash protects the player from TakeDamage.
    /// </summary>
    [SerializeField] private float _dashDuration = 0.15f;
    [SerializeField] private float _dashCooldown = 1f;

    // ------------------------------------------------------------------
    // References
    // ------------------------------------------------------------------
    private Rigidbody2D _rb;
    private SpriteRenderer _sr;

    // ------------------------------------------------------------------
    // State
    // ------------------------------------------------------------------
    private Vector2 _moveInput;
    /// <summary>
    /// Shared by dashes and hits. While it is positive, TakeDamage ignores all damage and Update
    /// makes the sprite flicker.
    /// </summary>
    private float _invincibleTimer;
    private float _attackCooldownTimer;
    private float _dashCooldownTimer;
    /// <summary>
    /// While positive, FixedUpdate does not overwrite velocity, so the dash impulse carries on
    /// unchanged.
    /// </summary>
    private float _dashTimer;

    // ------------------------------------------------------------------
    // Events
    // ------------------------------------------------------------------
    public event Action<int, int> HPChanged;
    public event Action Died;

    /// <summary>
    /// Set in Awake with no uniqueness check, so the most recently awoken player is the one stored.
    /// </summary>
    public static PlayerController Instance { get; private set; }

    // ------------------------------------------------------------------
    // IDamageable / IHealable
    // ------------------------------------------------------------------
    public int CurrentHP { get; private set; }
    public int MaxHP { get; private set; }
    public bool IsDead { get; private set; }

    // Runtime values read from CompilationManager (run stats apply over these)
    public float Speed { get; private set; }
    public int Damage { get; private set; }

    // ------------------------------------------------------------------

    #region Lifecycle

    private void Awake()
    {
        Instance = this;
        _rb = GetComponent<Rigidbody2D>();
        _sr = GetComponentInChildren<SpriteRenderer>();

        // Settings for top-down movement: no gravity, no spinning from collisions, and continuous
        // detection so fast dashes do not pass through thin colliders.
        _rb.gravityScale = 0;
        _rb.freezeRotation = true;
        _rb.collisionDetectionMode = CollisionDetectionMode2D.Continuous;

        MaxHP = _baseMaxHP;
        CurrentHP = MaxHP;
        Speed = _baseSpeed;
        Damage = _baseDamage;
    }

    private void OnEnable()
    {
        InputController.onMovePressed += OnMove;
        InputController.onMainAttackPressed += OnMainAttack;
        InputController.onDashPressed += OnDash;
        InputController.onInteractPressed += OnInteract;

        // This subscribes only if CompilationManager already exists when the player is enabled;
        // otherwise Compiled stat updates are not received.
        if (CompilationManager.Instance != null)
            CompilationManager.Instance.Compiled += OnCompiled;
    }

    private void OnDisable()
    {
        InputController.onMovePressed -= OnMove;
        InputController.onMainAttackPressed -= OnMainAttack;
        InputController.onDashPressed -= OnDash;
        InputController.onInteractPressed -= OnInteract;

        if (CompilationManager.Instance != null)
            CompilationManager.Instance.Compiled -= OnCompiled;
    }

    private void Update()
    {
        if (IsDead) return;

        // Tick invincibility / cooldowns
        if (_invincibleTimer > 0)
        {
            // The sprite is visible when floor(timer*10) is even, so it toggles every 0.1 s. For
            // example, 0.45 gives 4 (shown) and 0.35 gives 3 (hidden).
            _invincibleTimer -= Time.deltaTime;
            // Flicker sprite while invincible
            if (_sr != null)
                _sr.enabled = Mathf.FloorToInt(_invincibleTimer * 10) % 2 == 0;
        }
        else if (_sr != null && !_sr.enabled)
        {
            _sr.enabled = true;
        }

        // Cooldowns and the dash timer are ticked here in Update. Like the flicker, they stop
        // while the player is dead.
        UpdateAbilityCooldowns();
    }

    private void FixedUpdate()
    {
        if (IsDead) return;

        // Movement
        if (_dashTimer > 0) return;
        // Velocity is set directly each physics step, so input takes effect at once with no
        // acceleration. Zero input stops the player immediately.
        _rb.linearVelocity = _moveInput * Speed;
    }

    #endregion

    #region Input callbacks

    private void OnMove(Vector2 input)
    {
        _moveInput = input;
    }

    private void OnMainAttack()
    {
        if (IsDead) return;
        if (_attackCooldownTimer > 0) return;

        // The cooldown starts before the attack resolves. Input that arrives again within
        // _attackCooldown seconds is dropped.
        _attackCooldownTimer = _attackCooldown;
        PerformAttack();
    }

    private void OnDash()
    {
        if (IsDead) return;
        if (_dashCooldownTimer > 0) return;
        // Dashing needs a movement direction, because PerformDash normalises _moveInput. With no
        // input, the press is ignored and no cooldown is spent.
        if (_moveInput.sqrMagnitude < 0.01f) return;

        _dashCooldownTimer = _dashCooldown;
        PerformDash();
    }

    private void OnInteract()
    {
        if (IsDead) return;

        // Uses the same 1.5 radius as the cyan gizmo. Only the first IInteractable in the overlap
        // result order is used.
        Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position, 1.5f);
        foreach (var h in hits)
        {
            var interactable = h.GetComponent<IInteractable>();
            if (interactable != null)
            {
                interactable.Interact(this);
                break;
            }
        }
    }

    #endregion

    #region Ability implementations

    private void PerformAttack()
    {
        // Faces the current input direction. With no input, it falls back to +x, so a standing
        // attack always hits to the right.
        Vector2 facingDirection = _moveInput.sqrMagnitude > 0.01f
            ? _moveInput.normalized
            : Vector2.right;

        // With the default range of 1.5, the hit circle is centred 0.75 units ahead and has a
        // radius of 0.9. It reaches slightly behind the player's centre.
        Vector2 attackPoint = (Vector2)transform.position + facingDirection * (_attackRange * 0.5f);

        Collider2D[] hits = Physics2D.OverlapCircleAll(attackPoint, _attackRange * 0.6f);
        // This floor of 1 keeps an attack from dealing zero damage when Damage is 0 from the
        // defaults or from compiled stats.
        int dmg = Mathf.Max(Damage, 1);

        foreach (var hit in hits)
        {
            // The player's own collider falls inside the overlap, so it is skipped. Only colliders
            // carrying EnemyController take damage.
            if (hit.gameObject == gameObject) continue;

            var enemy = hit.GetComponent<EnemyController>();
            if (enemy != null)
                enemy.TakeDamage(dmg, gameObject);
        }

        SpawnAttackVisual(attackPoint, facingDirection);
    }

    private void PerformDash()
    {
        Vector2 dashDir = _moveInput.normalized;
        // This velocity lasts for _dashDuration because FixedUpdate returns early while _dashTimer
        // is positive. After that, normal input speed takes over again.
        _rb.linearVelocity = dashDir * _dashForce;
        _invincibleTimer = _dashDuration;
        _dashTimer = _dashDuration;
    }

    #endregion

    #region Run Stats

    private void UpdateAbilityCooldowns()
    {
        if (_attackCooldownTimer > 0)
            _attackCooldownTimer -= Time.deltaTime;
        if (_dashCooldownTimer > 0)
            _dashCooldownTimer -= Time.deltaTime;
        if (_dashTimer > 0)
            _dashTimer -= Time.deltaTime;

        var hud = UIManager.Instance?.Get<InGameHUD>();
        if (hud == null) return;

        // Gives the remaining cooldown as a 0–1 fraction for the HUD. For example, 0.2 s left of a
        // 0.4 s cooldown gives 0.5. Slots 1 and 2 are attack and dash.
        float attackFrac = _attackCooldownTimer > 0
            ? _attackCooldownTimer / _attackCooldown : 0;
        float dashFrac = _dashCooldownTimer > 0
            ? _dashCooldownTimer / _dashCooldown : 0;

        hud.SetAbilityCooldown(1, attackFrac);
        hud.SetAbilityCooldown(2, dashFrac);
    }

    #endregion

    #region IDamageable + IHealable

    public void TakeDamage(int damage, GameObject source)
    {
        if (IsDead) return;
        // Any hit during dash invincibility or post-hit invincibility is fully ignored, not
        // reduced.
        if (_invincibleTimer > 0) return;

        // HP is clamped at 0, so a large hit cannot make it negative. A 0.5 s grace period then
        // starts.
        CurrentHP = Mathf.Max(0, CurrentHP - damage);
        _invincibleTimer = 0.5f; // brief invincibility after hit
        HPChanged?.Invoke(CurrentHP, MaxHP);
        UpdateHUD();

        if (CurrentHP <= 0)
            Die();
    }

    public void Heal(int amount)
    {
        if (IsDead) return;
        // Healing is capped at MaxHP. It is refused once the player is dead, so only OnCompiled
        // can revive.
        CurrentHP = Mathf.Min(MaxHP, CurrentHP + amount);
        HPChanged?.Invoke(CurrentHP, MaxHP);
        UpdateHUD();
    }

    #endregion

    #region Death

    private void Die()
    {
        IsDead = true;
        // Movement is cleared so FixedUpdate, which now returns early, leaves the body stopped.
        _rb.linearVelocity = Vector2.zero;
        _moveInput = Vector2.zero;
        Died?.Invoke();

        // Grey out sprite
        if (_sr != null)
        {
            _sr.enabled = true;
            _sr.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        }

        // RunManager takes priority. GameManager.PlayerDied is used only when no run manager
        // exists.
        if (RunManager.Instance != null)
            RunManager.Instance.EndRun(false);
        else
            GameManager.Instance.PlayerDied(default);
    }

    #endregion

    #region Compilation sync

    private void OnCompiled(CompiledStats stats)
    {
        // Re-apply stats after a compile
        MaxHP = stats.hp;
        Speed = stats.speed;
        Damage = stats.damage;
        // Every compile restores full HP and clears IsDead, so it also revives a dead player.
        CurrentHP = MaxHP; // heal on recompile
        IsDead = false;

        if (_sr != null)
        {
            _sr.enabled = true;
            // Tints the sprite with the active class colour, or grey when there is no class. This
            // overwrites the half-transparent death tint.
            _sr.color = stats.activeClass != null ? stats.activeClass.ThemeColor : Color.gray;
        }

        UpdateHUD();
    }

    private void UpdateHUD()
    {
        var hud = UIManager.Instance?.Get<InGameHUD>();
        if (hud != null)
            hud.UpdateHP(CurrentHP, MaxHP);
    }

    #endregion

    #region Visual helpers

    private void SpawnAttackVisual(Vector2 pos, Vector2 dir)
    {
        // Stretched to the attack range and rotated with Atan2 to point along the facing
        // direction.
        var go = new GameObject("AttackVFX")
        {
            transform =
            {
                position = pos,
                localScale = new Vector3(_attackRange, _attackRange * 0.3f, 1f),
                rotation = Quaternion.Euler(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg)
            }
        };

        var sr = go.AddComponent<SpriteRenderer>();
        sr.color = new Color(1f, 1f, 1f, 0.5f);
        sr.sortingOrder = 20;

        // The effect object removes itself after 0.1 s.
        Destroy(go, 0.1f);
    }

    #endregion

    #region Gizmos

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;

        // Outside play mode this always draws the attack circle to the right, matching
        // PerformAttack's fallback.
        Vector2 facing = Application.isPlaying && _moveInput.sqrMagnitude > 0.01f
            ? _moveInput.normalized : Vector2.right;
        Gizmos.DrawWireSphere(transform.position + (Vector3)(facing * (_attackRange * 0.5f)), _attackRange * 0.6f);

        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, 1.5f);
    }

    #endregion
}
