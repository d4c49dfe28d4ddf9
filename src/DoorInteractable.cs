using UnityEngine;

/// <summary>
/// A door on the side of a room that faces a connected room.
/// Leads the player through once its own room is cleared and the other room's gate is open to the build.
/// </summary>
[RequireComponent(typeof(CircleCollider2D))]
public class DoorInteractable : MonoBehaviour, IInteractable
{
    private RoomInstance _room;
    private RoomInstance _target;

    private void Awake()
    {
        CircleCollider2D col = GetComponent<CircleCollider2D>();
        col.isTrigger = true;
        col.radius = 1f;
    }

    public void Init(RoomInstance room, RoomInstance target)
    {
        _room = room;
        _target = target;
    }

    public void Interact(PlayerController player)
    {
        if (!_room.isCleared) return;
        if (!CompilationManager.Instance.HasGateAccess(_target.definition.RequiredGate)) return;

        // Arrive just inside the connected room, on the side of the door back
        Vector3 target = FloorSpawner.RoomCentre(_target);
        player.transform.position = target + (FloorSpawner.RoomCentre(_room) - target) * 0.25f;

        RunManager.Instance.EnterRoom(_target);
    }
}
