/// <summary>
/// Contract for objects that respond when a PlayerController interacts with them.
/// </summary>
public interface IInteractable
{
    void Interact(PlayerController player);
}
