/*
 * Fades a message overlay in and out with its own coroutine instead of the base panel fade. FadeIn
 * sets the message and raises alpha to 1. FadeOut lowers alpha to 0 and clears the message only
 * once the fade ends. Starting either one stops a fade in progress, whose callback then never
 * runs.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

public class TransitionUI : UIPanel
{
    [SerializeField] private TMP_Text _messageText;
    [SerializeField] private float _transitionDuration = 0.5f;

    private Coroutine _transitionCoroutine;

    public void FadeIn(Action onComplete = null, string message = null)
    {
        _messageText.text = message ?? "";

        if (_transitionCoroutine != null)
            StopCoroutine(_transitionCoroutine);

        _transitionCoroutine = StartCoroutine(TransitionRoutine(1f, onComplete));
    }

    public void FadeOut(Action onComplete = null)
    {
        if (_transitionCoroutine != null)
            StopCoroutine(_transitionCoroutine);

        _transitionCoroutine = StartCoroutine(TransitionRoutine(0f, () =>
        {
            _messageText.text = "";
            onComplete?.Invoke();
        }));
    }

    private IEnumerator TransitionRoutine(float target, Action onComplete)
    {
        float start = CanvasGroup.alpha;
        float elapsed = 0f;

        // Input under the overlay is blocked for the whole fade, and the overlay stays
        // non-interactive even when fully shown. After a fade out it stops blocking.
        CanvasGroup.blocksRaycasts = true;
        CanvasGroup.interactable = false;

        while (elapsed < _transitionDuration)
        {
            elapsed += Time.unscaledDeltaTime;
            CanvasGroup.alpha = Mathf.Lerp(start, target, elapsed / _transitionDuration);
            yield return null;
        }

        CanvasGroup.alpha = target;
        CanvasGroup.blocksRaycasts = target > 0.5f;
        _transitionCoroutine = null;

        onComplete?.Invoke();
    }
}
