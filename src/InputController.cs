/*
 * Polls Keyboard.current and Mouse.current once per frame and turns them into static events.
 * Escape raises pause in any state; everything else goes out only while GameManager's state is
 * Playing, with move sent every such frame, attack every frame the key or button is held, and dash
 * and interact once per press.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Reads the keyboard and mouse each frame and raises the input events.
/// Gameplay events go out only while the game is being played.
/// </summary>
public class InputController : MonoBehaviour
{
    public static event Action<Vector2> onMovePressed;
    public static event Action onMainAttackPressed;
    public static event Action onDashPressed;
    public static event Action onInteractPressed;
    public static event Action onPausePressed;

    private void Update()
    {
        Keyboard keyboard = Keyboard.current;
        Mouse mouse = Mouse.current;
        // With no keyboard nothing is raised, not even pause.
        if (keyboard == null) return;

        if (keyboard.escapeKey.wasPressedThisFrame)
            onPausePressed?.Invoke();

        if (GameManager.Instance.State != GameState.Playing) return;

        Vector2 move = Vector2.zero;
        if (keyboard.wKey.isPressed || keyboard.upArrowKey.isPressed) move.y += 1f;
        if (keyboard.sKey.isPressed || keyboard.downArrowKey.isPressed) move.y -= 1f;
        if (keyboard.aKey.isPressed || keyboard.leftArrowKey.isPressed) move.x -= 1f;
        if (keyboard.dKey.isPressed || keyboard.rightArrowKey.isPressed) move.x += 1f;
        // Normalised so diagonals have length 1, W and D giving about (0.71, 0.71); opposite keys
        // cancel to zero.
        onMovePressed?.Invoke(move.normalized);

        if (keyboard.jKey.isPressed || (mouse != null && mouse.leftButton.isPressed))
            onMainAttackPressed?.Invoke();

        if (keyboard.spaceKey.wasPressedThisFrame)
            onDashPressed?.Invoke();

        if (keyboard.eKey.wasPressedThisFrame)
            onInteractPressed?.Invoke();
    }
}
