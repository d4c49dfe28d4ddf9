/*
 * Applies a LootDrop once when a Player-tagged collider enters its trigger: each part of the drop
 * that is set goes to the health, run or compilation system, then the object destroys itself. Init
 * must run first.
 */
using UnityEngine;

/// <summary>
/// A dropped item in the world. Applies its drop when the player walks over it.
/// Added by RoomController and FloorSpawner.
/// </summary>
public class LootPickup : MonoBehaviour
{
    private LootDrop _drop;
    private bool _collected;

    public void Init(LootDrop drop)
    {
        _drop = drop;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The flag stops a second trigger in the same frame from granting the drop again, since
        // Destroy only takes effect later.
        if (_collected || !other.CompareTag("Player")) return;
        _collected = true;

        if (_drop.healAmount > 0)
            other.GetComponent<IHealable>()?.Heal(_drop.healAmount);

        if (_drop.commitAmount > 0)
            RunManager.Instance.AddCommits(_drop.commitAmount);

        CompilationManager compilation = CompilationManager.Instance;

        if (_drop.classScroll != null)
            compilation.AddClassScroll(_drop.classScroll);

        if (_drop.interfaceContract != null)
            compilation.AddInterfaceContract(_drop.interfaceContract);

        if (_drop.implementation != null)
            compilation.AddImplementation(_drop.implementation);

        if (_drop.overrideItem != null)
            compilation.AddOverride(_drop.overrideItem);

        Destroy(gameObject);
    }
}
