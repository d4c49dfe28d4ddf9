/*
 * Pause panel whose Resume, Code and To Menu buttons only raise events for outside code to handle.
 * Settings pushes the settings panel directly onto UIManager's navigation stack.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PauseUI : UIPanel
{
    [SerializeField] private Button _resumeButton;
    [SerializeField] private Button _settingsButton;
    [SerializeField] private Button _codeButton;
    [SerializeField] private Button _toMenuButton;

    public event Action ResumeClicked;
    public event Action CodeClicked;
    public event Action ToMenuClicked;

    protected override void Awake()
    {
        base.Awake();

        _resumeButton.onClick.AddListener(() => ResumeClicked?.Invoke());

        _settingsButton.onClick.AddListener(() =>
            UIManager.Instance.Push<SettingsUI>()
        );

        _codeButton.onClick.AddListener(() => CodeClicked?.Invoke());

        _toMenuButton.onClick.AddListener(() => ToMenuClicked?.Invoke());
    }
}
