/*
 * Drives the game through typed commands and checks the game state and the rendered screen text
 * after each step. Each test inherits a freshly started session from World, so it begins at the
 * main menu. Do sends its commands in order and returns the screen after the last one, and the
 * Screen field keeps that text for later checks. Several tests first call Play to reach the first
 * room, then push the run into pause, terminal, death or victory and check which panels, states
 * and time scales follow.
 */
using System.IO;
using System.Linq;
using InheritHost;
using UnityEngine;
using Xunit;

/// <summary>GameManager and InputController: the start, the states and every screen's buttons, played through typed commands.</summary>
public class GameFlowTests : World
{
    [Fact]
    public void MainMenuShowsAtStart_AndItsPanelsOpenAndGoBack()
    {
        Assert.Equal(GameState.MainMenu, State);
        // The main menu header must be the very first text on screen, with Play as its first
        // button, so no other panel may render above it at start.
        Assert.StartsWith("[MainMenuUI]\n  <Play>", Screen);

        // ExtraMemory is clicked inside the meta tree, and the next check expects that node's
        // cost, 5, on screen.
        Do("click MetaTree", "click ExtraMemory");
        Assert.Contains("[MetaTreeUI]", Screen);
        Assert.Contains("NodeCost: 5", Screen);
        // Back must return to the main menu so that Settings can be clicked. The returned text
        // comes from after Settings, where the menu is expected to be hidden.
        Assert.DoesNotContain("[MainMenuUI]", Do("click Back", "click Settings"));
        Assert.Contains("[SettingsUI]", Screen);
        Assert.StartsWith("[MainMenuUI]", Do("click Back"));
    }

    [Fact]
    public void SettingsAreSavedAppliedAndShownAfterARestart()
    {
        // Each setting is changed through the settings panel's own controls rather than set
        // directly.
        Do("click Settings", "slide MasterVolume 0.3", "slide MusicVolume 0.4", "toggle Fullscreen off");
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.False(UnityEngine.Screen.fullScreen);

        // Volume is reset by hand before the restart, so reading 0.3 afterwards shows it was
        // loaded from the saved prefs and not left over.
        AudioListener.volume = 1f;
        // The restart happens within the same test, so the prefs file written above still exists.
        Session.Start();
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.Contains("MusicVolume: 0.40", Do("click Settings"));
        Assert.Contains("Fullscreen: off", Screen);
    }

    [Fact]
    public void PlayLeadsThroughTheInitialCompileToTheHud()
    {
        // Holding d during the initial compile must not move the player, which stays at the
        // origin.
        Do("click Play", "hold d 0.5");
        Assert.Equal(GameState.InitialCompile, State);
        Assert.Equal(Vector3.zero, Player.transform.position);
        Assert.Contains("Class: [Warrior]", Screen);
        Assert.Contains("Impl: [Walk]", Do("click ClassConfirm"));
        Do("click ImplConfirm");

        Assert.Equal(GameState.Playing, State);
        Assert.Contains("Hp: 150/150", Screen);
        Assert.Contains("ClassName: Warrior", Screen);
        Assert.Contains("Floor: Floor 1: Userland", Screen);
        Assert.DoesNotContain("[InitialCompileUI]", Screen);
        // The build must have exactly one interface slot, filled by Walk. Single throws if there
        // are none or more than one.
        Assert.Same(Content.Walk, Compilation.Build.interfaceSlots.Single().activeImplementation);
    }

    [Fact]
    public void EscapePausesAndResumes_AndThePauseMenuOpensSettingsAndCode()
    {
        Play();
        Vector3 start = Player.transform.position;
        // Pausing stops time, and the hold that follows checks that the player does not move while
        // paused.
        Do("press escape");
        Assert.Equal(GameState.Paused, State);
        Assert.Equal(0f, Time.timeScale);
        Do("hold d 0.5");
        Assert.Equal(start, Player.transform.position);

        Assert.Contains("[SettingsUI]", Do("click Settings"));
        Do("click Back", "click Code");
        // Opened from the pause menu, the code view is read-only: the class is marked can't use
        // and there is no Compile button, unlike at a terminal.
        Assert.Contains("Class: [Warrior] (can't use)", Screen);
        Assert.DoesNotContain("<Compile>", Screen);
        Assert.Contains("class Player : Warrior, IMovable", Screen);
        Assert.Contains("[PauseUI]", Do("click Close"));

        Do("click Resume");
        Assert.Equal(GameState.Playing, State);
        // The two presses pause and then unpause, so the game ends back in Playing with time
        // running. The last hold checks that movement works again, covering over 1 unit in half a
        // second.
        Do("press escape", "press escape");
        Assert.Equal(GameState.Playing, State);
        Assert.Equal(1f, Time.timeScale);
        Do("hold d 0.5");
        Assert.True(Player.transform.position.x > start.x + 1f);
    }

    [Fact]
    public void ATerminalOpensTheEditor_AndCompileClosesIt()
    {
        Play();
        // Adding a Rogue scroll gives the editor a second class to pick with select Class 1.
        Compilation.AddClassScroll(Content.Rogue);
        GameObject terminal = StandIn.Objects.First(o => o.name == "Terminal" && o.activeInHierarchy);
        Assert.DoesNotContain("Prompt[E]", Screen);
        // The player is placed on the active Terminal object so that pressing e reaches it.
        Player.transform.position = terminal.transform.position;
        Do("press e");
        Assert.Contains("Prompt[E]", Screen);
        Assert.Equal(GameState.Terminal, State);
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("<Compile>", Screen);

        Do("select Class 1", "click Compile");
        Assert.Equal(GameState.Playing, State);
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("ClassName: Rogue", Screen);
        // Compiling as Rogue is expected to set the player's speed to 6.
        Assert.Equal(6f, Player.Speed);

        // Closing the editor without compiling must also return to Playing.
        Do("press e", "click Close");
        Assert.Equal(GameState.Playing, State);
        Do("press escape");
        // While paused, calling OpenTerminal directly must leave the game paused.
        GameManager.Instance.OpenTerminal();
        Assert.Equal(GameState.Paused, State);
    }

    [Fact]
    public void DeathShowsTheRunsStats_RetryStartsANewRunAndMenuLeaves()
    {
        Play();
        Run.AddCommits(4);
        Player.TakeDamage(1000, null);
        // Each check runs after a half-second wait, which gives a delayed switch to the end screen
        // time to happen.
        Do("wait 0.5");
        Assert.Equal(GameState.Death, State);
        Assert.Contains("[DeathUI]", Screen);
        Assert.Contains("CommitsEarned: 4", Screen);
        Assert.DoesNotContain("[InGameHUD]", Screen);

        Do("click Retry");
        Assert.Equal(GameState.InitialCompile, State);
        Play();
        // A retried run starts at zero commits, so the 4 earned before do not carry over.
        Assert.Contains("CommitCount: 0", Screen);
        Player.TakeDamage(1000, null);
        Do("wait 0.5", "click Menu");
        Assert.Equal(GameState.MainMenu, State);
    }

    [Fact]
    public void VictoryShowsTheRunsStats_AndMenuLeaves()
    {
        Play();
        Run.AddCommits(7);
        // EndRun(true) is the winning end. The 7 commits must reach the victory screen and, after
        // Menu, the meta total.
        Run.EndRun(true);
        Do("wait 0.5");
        Assert.Equal(GameState.Victory, State);
        Assert.Contains("CommitsEarned: 7", Screen);
        Do("click Menu");
        Assert.Equal(GameState.MainMenu, State);
        Assert.Equal(7, Meta.TotalCommits);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        StringWriter output = new StringWriter();
        System.Console.SetOut(output);
        // The console gets two input lines, Quit and then look, and Main runs its own command loop
        // on them.
        System.Console.SetIn(new StringReader("click Quit\nlook\n"));
        Program.Main(new[] { "1" });
        // Standard output is restored before the asserts, so a failing assert cannot leave later
        // tests writing into this writer.
        System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.True(Application.quitRequested);
        // Splitting on the header yields one piece more than the number of times it appears, so 3
        // pieces mean the main menu was printed twice.
        Assert.Equal(2, output.ToString().Split("[MainMenuUI]").Length - 1);
    }
}
