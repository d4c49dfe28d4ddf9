/*
 * Base for panels shown and hidden through a required CanvasGroup, either by a timed alpha fade or
 * at once. IsActive flips as soon as Show or Hide is called, but interactivity and raycast
 * blocking are only set when the fade finishes. Any new fade or instant change stops the running
 * fade, and that fade's completion event is then skipped. Awake starts every panel hidden.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public abstract class UIPanel : MonoBehaviour
{
    [SerializeField]
    private float _fadeDuration = 0.15f;

    protected CanvasGroup CanvasGroup { get; private set; }
    public bool IsActive { get; private set; }

    public event Action Shown;
    public event Action Hidden;

    private Coroutine _fadeCoroutine;

    protected virtual void Awake()
    {
        CanvasGroup = GetComponent<CanvasGroup>();
        HideInstant();
    }

    public virtual void Show()
    {
        // Repeated Show or Hide calls are ignored through IsActive. ShowInstant and HideInstant
        // have no such check and raise their event again on every call.
        if (IsActive) return;
        IsActive = true;
        StartFade(1f,
            () => Shown?.Invoke());
    }

    public virtual void Hide()
    {
        if (!IsActive) return;
        IsActive = false;
        StartFade(0f,
            () => Hidden?.Invoke());
    }

    public void ShowInstant()
    {
        if (_fadeCoroutine != null)
            StopCoroutine(_fadeCoroutine);

        IsActive = true;
        SetState(true);
        Shown?.Invoke();
    }

    public void HideInstant()
    {
        if (_fadeCoroutine != null)
            StopCoroutine(_fadeCoroutine);

        IsActive = false;
        SetState(false);
        Hidden?.Invoke();
    }

    private void StartFade(
        float target, Action onComplete)
    {
        if (_fadeCoroutine != null)
            StopCoroutine(_fadeCoroutine);

        _fadeCoroutine =
            StartCoroutine(
                FadeRoutine(target, onComplete));
    }

    private IEnumerator FadeRoutine(
        float target, Action onComplete)
    {
        float start = CanvasGroup.alpha;
        float elapsed = 0f;

        CanvasGroup.interactable = false;

        while (elapsed < _fadeDuration)
        {
            // Unscaled time keeps fades running while Time.timeScale is zero. With the default
            // 0.15 seconds and 0.05-second frames, alpha moves a third of the way each frame.
            elapsed += Time.unscaledDeltaTime;
            CanvasGroup.alpha =
                Mathf.Lerp(
                    start, target,
                    elapsed / _fadeDuration);
            yield return null;
        }

        SetState(target > 0.5f);
        _fadeCoroutine = null;
        onComplete?.Invoke();
    }

    private void SetState(bool active)
    {
        CanvasGroup.alpha = active ? 1f : 0f;
        CanvasGroup.interactable = active;
        CanvasGroup.blocksRaycasts = active;
    }
}
