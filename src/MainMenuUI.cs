/*
 * Wires the main menu's four buttons in Awake, after the base panel setup. Play and Quit are
 * raised as events for outside listeners. The meta tree and settings panels are pushed straight
 * onto UIManager's navigation stack.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuUI : UIPanel
{
    [SerializeField] private Button _playButton;
    [SerializeField] private Button _metaTreeButton;
    [SerializeField] private Button _settingsButton;
    [SerializeField] private Button _quitButton;

    public event Action PlayClicked;
    public event Action QuitClicked;

    protected override void Awake()
    {
        base.Awake();

        _playButton.onClick.AddListener(() => PlayClicked?.Invoke());

        _metaTreeButton.onClick.AddListener(() =>
            UIManager.Instance.Push<MetaTreeUI>()
        );

        _settingsButton.onClick.AddListener(() =>
            UIManager.Instance.Push<SettingsUI>()
        );

        _quitButton.onClick.AddListener(() => QuitClicked?.Invoke());
    }
}
