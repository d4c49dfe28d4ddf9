/*
 * Drives the game's state machine and scene flow from one persistent object. Start initialises the
 * other managers, wires every screen's events to handlers here and applies saved settings, then
 * loads the main menu; OnSceneReady sets the state and screen for each loaded scene. Pausing or
 * opening the terminal sets Time.timeScale to 0 and going back to Playing sets it to 1. Settings
 * live in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Game states and scene flow. Lives in the Boot scene and persists across scenes
/// with the UI canvas and the other managers; answers every screen's buttons.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    /// <summary>
    /// InputController reads this every frame and sends gameplay events only while it is Playing.
    /// </summary>
    public GameState State { get; private set; } = GameState.Boot;

    private const string MAIN_MENU_SCENE = "MainMenu";
    private const string GAME_SCENE = "Game";

    private const string MASTER_VOLUME_KEY = "settings_master_volume";
    private const string MUSIC_VOLUME_KEY = "settings_music_volume";
    private const string SFX_VOLUME_KEY = "settings_sfx_volume";
    private const string FULLSCREEN_KEY = "settings_fullscreen";

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        // The managers are initialised before SubscribeUI and LoadSettings, which both look up
        // screens through UIManager.
        UIManager.Instance.Init();
        MetaProgressionManager.Instance.Init();
        CompilationManager.Instance.Init();
        SubscribeUI();
        LoadSettings();

        SceneManager.LoadScene(MAIN_MENU_SCENE);
    }

    // --- Scenes ---

    public void OnSceneReady(SceneType scene)
    {
        State = scene switch
        {
            SceneType.MainMenu => GameState.MainMenu,
            SceneType.Game => GameState.InitialCompile,
            _ => GameState.Playing
        };
        // Reset here because a scene can be loaded from the pause menu while time is stopped at 0.
        Time.timeScale = 1f;

        UIManager ui = UIManager.Instance;
        ui.HideAll();

        switch (scene)
        {
            case SceneType.MainMenu:
                ui.Push<MainMenuUI>();
                break;

            case SceneType.Game:
                ui.Show<InitialCompileUI>();
                // The run starts compiling while the state is InitialCompile, so gameplay input
                // stays off until FinishInitialCompile.
                CompilationManager.Instance.StartNewRun();
                break;

            case SceneType.UITest:
                ui.Show<InGameHUD>();
                break;
        }
    }

    public void FinishInitialCompile()
    {
        UIManager.Instance.Hide<InitialCompileUI>();
        UIManager.Instance.Show<InGameHUD>();
        State = GameState.Playing;
        RunManager.Instance.BeginRun();
    }

    // --- Terminal ---

    public void OpenTerminal()
    {
        // Only reachable from Playing, so the terminal cannot open over the pause menu, a death
        // screen or another terminal.
        if (State != GameState.Playing) return;

        State = GameState.Terminal;
        Time.timeScale = 0f;

        CodeEditorUI editor = UIManager.Instance.Get<CodeEditorUI>();
        editor.SetReadOnly(false);
        editor.Show();
    }

    public void CloseTerminal()
    {
        UIManager.Instance.Hide<CodeEditorUI>();
        Time.timeScale = 1f;
        State = GameState.Playing;
    }

    /// <summary>
    /// Subscribed to the editor's Hidden event: the editor is opened editable from the terminal or
    /// read-only from the pause menu, and State tells which path to unwind.
    /// </summary>
    private void OnCodeEditorHidden()
    {
        // The editor's own Close leads back to where it was opened from
        if (State == GameState.Terminal)
            CloseTerminal();
        else if (State == GameState.Paused)
            UIManager.Instance.Pop();
    }

    // --- Pause ---

    private void OnPausePressed()
    {
        // Escape toggles pause; in any other state, such as Terminal, Death or InitialCompile, it
        // does nothing here.
        if (State == GameState.Playing)
        {
            State = GameState.Paused;
            Time.timeScale = 0f;
            UIManager.Instance.Push<PauseUI>();
        }
        else if (State == GameState.Paused)
        {
            Resume();
        }
    }

    private void Resume()
    {
        State = GameState.Playing;
        Time.timeScale = 1f;
        // Clearing the whole stack removes the pause screen and a read-only editor pushed on top
        // of it.
        UIManager.Instance.ClearStack();
    }

    private void OnCodeClicked()
    {
        CodeEditorUI editor = UIManager.Instance.Get<CodeEditorUI>();
        // Read-only view pushed over the pause screen; State stays Paused, so closing it pops back
        // instead of resuming.
        editor.SetReadOnly(true);
        UIManager.Instance.Push<CodeEditorUI>();
    }

    // --- Run end ---

    public void PlayerDied(RunStats stats)
    {
        // Death stops gameplay input and pause toggling, as both require Playing or Paused;
        // timeScale is left as it is.
        State = GameState.Death;
        UIManager.Instance.Hide<InGameHUD>();

        DeathUI death = UIManager.Instance.Get<DeathUI>();
        death.SetStats(stats.roomsCleared, stats.enemiesKilled, stats.time, stats.commits);
        death.Show();
    }

    public void PlayerWon(RunStats stats)
    {
        State = GameState.Victory;
        UIManager.Instance.Hide<InGameHUD>();

        VictoryUI victory = UIManager.Instance.Get<VictoryUI>();
        victory.SetStats(stats.roomsCleared, stats.enemiesKilled, stats.time, stats.commits);
        victory.Show();
    }

    // --- Settings ---

    private void LoadSettings()
    {
        // Without stored values all volumes default to 1 and fullscreen defaults to on.
        float master = PlayerPrefs.GetFloat(MASTER_VOLUME_KEY, 1f);
        float music = PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, 1f);
        float sfx = PlayerPrefs.GetFloat(SFX_VOLUME_KEY, 1f);
        bool fullscreen = PlayerPrefs.GetInt(FULLSCREEN_KEY, 1) == 1;

        UIManager.Instance.Get<SettingsUI>().SetValues(master, music, sfx, fullscreen);
        // Only the master volume is applied here; music and effects volumes are passed to the
        // settings screen and saved but not used in this class.
        AudioListener.volume = master;
        Screen.fullScreen = fullscreen;
    }

    private void SaveSetting(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
        PlayerPrefs.Save();
    }

    private void OnMasterVolumeChanged(float value)
    {
        SaveSetting(MASTER_VOLUME_KEY, value);
        AudioListener.volume = value;
    }

    private void OnFullscreenChanged(bool value)
    {
        PlayerPrefs.SetInt(FULLSCREEN_KEY, value ? 1 : 0);
        PlayerPrefs.Save();
        Screen.fullScreen = value;
    }

    // --- UI wiring ---

    private void SubscribeUI()
    {
        UIManager ui = UIManager.Instance;

        MainMenuUI menu = ui.Get<MainMenuUI>();
        menu.PlayClicked += () => SceneManager.LoadScene(GAME_SCENE);
        menu.QuitClicked += Application.Quit;

        PauseUI pause = ui.Get<PauseUI>();
        pause.ResumeClicked += Resume;
        pause.CodeClicked += OnCodeClicked;
        pause.ToMenuClicked += () => SceneManager.LoadScene(MAIN_MENU_SCENE);

        DeathUI death = ui.Get<DeathUI>();
        death.RetryClicked += () => SceneManager.LoadScene(GAME_SCENE);
        death.MenuClicked += () => SceneManager.LoadScene(MAIN_MENU_SCENE);

        ui.Get<VictoryUI>().MenuClicked += () => SceneManager.LoadScene(MAIN_MENU_SCENE);

        SettingsUI settings = ui.Get<SettingsUI>();
        settings.MasterVolumeChanged += OnMasterVolumeChanged;
        settings.MusicVolumeChanged += v => SaveSetting(MUSIC_VOLUME_KEY, v);
        settings.SfxVolumeChanged += v => SaveSetting(SFX_VOLUME_KEY, v);
        settings.FullscreenChanged += OnFullscreenChanged;

        ui.Get<CodeEditorUI>().Hidden += OnCodeEditorHidden;
        // A static event outlives this object, so OnDestroy removes the handler again.
        InputController.onPausePressed += OnPausePressed;
    }

    private void OnDestroy()
    {
        InputController.onPausePressed -= OnPausePressed;
    }
}
