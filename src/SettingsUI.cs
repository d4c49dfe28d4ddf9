/*
 * Settings panel that turns slider and toggle changes into events and takes stored values back
 * through SetValues. Back pops UIManager's navigation stack.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingsUI : UIPanel
{
    [Header("Audio")]
    [SerializeField] private Slider _masterVolumeSlider;
    [SerializeField] private Slider _musicVolumeSlider;
    [SerializeField] private Slider _sfxVolumeSlider;

    [Header("Display")]
    [SerializeField] private Toggle _fullscreenToggle;

    [Header("Navigation")]
    [SerializeField] private Button _backButton;

    public event Action<float> MasterVolumeChanged;
    public event Action<float> MusicVolumeChanged;
    public event Action<float> SfxVolumeChanged;
    public event Action<bool> FullscreenChanged;

    protected override void Awake()
    {
        base.Awake();

        // Each listener forwards the new value unchanged, so the range is whatever minimum and
        // maximum each Slider component is given.
        _masterVolumeSlider.onValueChanged.AddListener(v => MasterVolumeChanged?.Invoke(v));
        _musicVolumeSlider.onValueChanged.AddListener(v => MusicVolumeChanged?.Invoke(v));
        _sfxVolumeSlider.onValueChanged.AddListener(v => SfxVolumeChanged?.Invoke(v));
        _fullscreenToggle.onValueChanged.AddListener(v => FullscreenChanged?.Invoke(v));

        _backButton.onClick.AddListener(() => UIManager.Instance.Pop());
    }

    /// <summary>
    /// The WithoutNotify setters keep loaded values from raising the change events and echoing them
    /// back to the listeners.
    /// </summary>
    public void SetValues(float master, float music, float sfx, bool fullscreen)
    {
        _masterVolumeSlider.SetValueWithoutNotify(master);
        _musicVolumeSlider.SetValueWithoutNotify(music);
        _sfxVolumeSlider.SetValueWithoutNotify(sfx);
        _fullscreenToggle.SetIsOnWithoutNotify(fullscreen);
    }
}
