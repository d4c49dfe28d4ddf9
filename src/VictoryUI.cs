/*
 * Victory screen that shows the run stats passed in through SetStats and raises MenuClicked from
 * its single button.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VictoryUI : UIPanel
{
    [Header("Stats")]
    [SerializeField] private TMP_Text _roomsClearedText;
    [SerializeField] private TMP_Text _enemiesKilledText;
    [SerializeField] private TMP_Text _timeText;
    [SerializeField] private TMP_Text _commitsEarnedText;

    [Header("Actions")]
    [SerializeField] private Button _menuButton;

    public event Action MenuClicked;

    protected override void Awake()
    {
        base.Awake();

        _menuButton.onClick.AddListener(() => MenuClicked?.Invoke());
    }

    public void SetStats(int roomsCleared, int enemiesKilled, float timeSec, int commits)
    {
        _roomsClearedText.text = roomsCleared.ToString();
        _enemiesKilledText.text = enemiesKilled.ToString();

        // Splits the time into whole minutes and leftover whole seconds, both floored. For
        // example, 125.7 gives 2 and 5, shown as 02:05, and minutes past 99 simply print more
        // digits.
        int minutes = Mathf.FloorToInt(timeSec / 60f);
        int seconds = Mathf.FloorToInt(timeSec % 60f);
        _timeText.text = $"{minutes:00}:{seconds:00}";

        _commitsEarnedText.text = commits.ToString();
    }
}
