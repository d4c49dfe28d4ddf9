/*
 * Shows loot pickups as timed popups, queueing them so at most _maxVisible are on screen at once.
 * Enqueue adds an item to the queue and tries to start a popup. Each popup runs as a coroutine
 * that creates an instance, waits, destroys it and then pulls the next queued item. The panel
 * hides once the queue is empty and no popup remains.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LootPopupUI : UIPanel
{
    [SerializeField] private Transform _popupContainer;
    [SerializeField] private GameObject _popupPrefab;
    [SerializeField] private float _displayDuration = 2f;
    [SerializeField] private int _maxVisible = 3;

    private readonly Queue<(Sprite icon, string name)> _queue = new Queue<(Sprite, string)>();
    private int _activeCount;

    public void Enqueue(Sprite icon, string itemName)
    {
        _queue.Enqueue((icon, itemName));
        TryShowNext();
    }

    private void TryShowNext()
    {
        // StartCoroutine runs PopupRoutine up to its first yield straight away, so _activeCount
        // has already risen when the next call checks it. With the default limit of 3, a fourth
        // rapid Enqueue waits in the queue.
        if (_activeCount >= _maxVisible || _queue.Count == 0)
        {
            return;
        }

        if (!IsActive)
        {
            ShowInstant();
        }

        var (icon, text) = _queue.Dequeue();
        StartCoroutine(PopupRoutine(icon, text));
    }

    private IEnumerator PopupRoutine(Sprite icon, string text)
    {
        _activeCount++;

        GameObject go = Instantiate(_popupPrefab, _popupContainer);
        Image img = go.GetComponentInChildren<Image>();
        if (img != null)
        {
            img.sprite = icon;
        }

        TMP_Text tmp = go.GetComponentInChildren<TMP_Text>();
        if (tmp != null)
        {
            tmp.text = text;
        }

        yield return new WaitForSeconds(_displayDuration);

        Destroy(go);
        _activeCount--;

        if (_queue.Count > 0)
        {
            // Each finished popup frees one place, so one queued item is started per finished
            // popup.
            TryShowNext();
        }
        else if (_activeCount == 0)
        {
            HideInstant();
        }
    }
}
