/*
 * World terminal that opens the terminal through the GameManager singleton when interacted with.
 * It shows its prompt while an object tagged Player is inside its trigger circle.
 */
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class TerminalInteractable : MonoBehaviour, IInteractable
{
    [SerializeField] private GameObject _promptUI;

    private bool _isPlayerNear;

    private void Awake()
    {
        // Awake forces the collider to be a trigger with a radius of 2 units, overriding any
        // inspector values, so overlap callbacks fire instead of physical collisions.
        CircleCollider2D col = GetComponent<CircleCollider2D>();
        col.isTrigger = true;
        col.radius = 2f;

        if (_promptUI != null)
        {
            _promptUI.SetActive(false);
        }
    }

    public void Interact(PlayerController player)
    {
        // The player argument is not used; the call goes straight to GameManager.
        GameManager.Instance.OpenTerminal();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }

        _isPlayerNear = true;
        if (_promptUI != null)
        {
            _promptUI.SetActive(true);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }

        _isPlayerNear = false;
        if (_promptUI != null)
        {
            _promptUI.SetActive(false);
        }
    }
}
