/*
 * End-of-run screen that fills in run statistics. It turns its retry and menu button clicks into
 * RetryClicked and MenuClicked events for whoever owns the game flow.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DeathUI : UIPanel
{
    [Header("Stats")]
    [SerializeField] private TMP_Text _roomsClearedText;
    [SerializeField] private TMP_Text _enemiesKilledText;
    [SerializeField] private TMP_Text _timeText;
    [SerializeField] private TMP_Text _commitsEarnedText;

    [Header("Actions")]
    [SerializeField] private Button _retryButton;
    [SerializeField] private Button _menuButton;

    public event Action RetryClicked;
    public event Action MenuClicked;

    protected override void Awake()
    {
        base.Awake();

        _retryButton.onClick.AddListener(() => RetryClicked?.Invoke());
        _menuButton.onClick.AddListener(() => MenuClicked?.Invoke());
    }

    public void SetStats(int roomsCleared, int enemiesKilled, float timeSec, int commits)
    {
        _roomsClearedText.text = roomsCleared.ToString();
        _enemiesKilledText.text = enemiesKilled.ToString();

        // Time splits into whole minutes and leftover whole seconds, each padded to two digits.
        // For example, 125.7 gives 2 and 5, shown as 02:05. Minutes are not wrapped into hours, so
        // 3725 seconds shows as 62:05.
        int mins = Mathf.FloorToInt(timeSec / 60f);
        int secs = Mathf.FloorToInt(timeSec % 60f);
        _timeText.text = $"{mins:00}:{secs:00}";

        _commitsEarnedText.text = commits.ToString();
    }
}
