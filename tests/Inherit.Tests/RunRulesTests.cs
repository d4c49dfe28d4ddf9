/*
 * Checks single game rules in isolation rather than whole flows: damage and healing with their
 * invincibility windows, loot rolls, the panel stack, fades, popups, the tooltip, the terminal's
 * bob, the spawner and the run-time format. Most tests call components directly, then use Wait or
 * Do to advance the simulated clock and read the screen text or object positions. Sandbox and Play
 * from World set up a scene wherever a test needs the player or the terminal.
 */
using System.Linq;
using InheritHost;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

/// <summary>The rules of PlayerController, LootTable_SO, the UI panels, SimpleBob and SimpleEnemySpawner.</summary>
public class RunRulesTests : World
{
    [Fact]
    public void ThePlayerIsHurtHealedUpToItsMaximumAndDies_WithInvincibilityAfterAHitAndInADash()
    {
        Sandbox();
        Player.TakeDamage(10, null);
        // The second hit lands inside the invincibility left by the first, so the two hits cost
        // only 10 in total.
        Player.TakeDamage(10, null);
        Assert.Equal(90, Player.CurrentHP);
        // Waiting 0.6 seconds outlasts that window, so the next hit counts and brings HP to 80.
        Wait(0.6f);
        Player.TakeDamage(10, null);
        Wait(0.6f);
        float from = Player.transform.position.x;
        // The hit right after the dash starts is ignored, so HP stays at 80.
        Do("hold d+space 0.05");
        Player.TakeDamage(10, null);
        Assert.Equal(80, Player.CurrentHP);
        Wait(0.2f);
        // After 0.2 seconds the dash has carried the player more than 2 units and its
        // invincibility has ended, so the next hit brings HP to 70.
        Assert.True(Player.transform.position.x - from > 2f);
        Player.TakeDamage(10, null);
        Assert.Equal(70, Player.CurrentHP);

        // Healing is capped at the maximum, which is 100 here.
        Player.Heal(1000);
        Assert.Equal(100, Player.CurrentHP);
        Wait(0.6f);
        Player.TakeDamage(1000, null);
        Assert.True(Player.IsDead);
        // Healing a dead player must not revive it, so HP stays at 0.
        Player.Heal(50);
        Assert.Equal(0, Player.CurrentHP);
        Assert.Equal(GameState.Death, State);
    }

    [Fact]
    public void ALootTableDropsEntriesAtChanceOneAndNeverAtChanceZero()
    {
        // The table's private entries are set directly: one entry that should never drop and one
        // that always should.
        LootTable_SO table = Fields.Asset<LootTable_SO>("Table", new
        {
            _entries = new[] { new LootEntry { commitAmount = 1, chance = 0f }, new LootEntry { healAmount = 7, implementation = Content.Walk, chance = 1f } }
        });
        for (int i = 0; i < 100; i++)
        {
            // Every one of the 100 rolls must give exactly one drop, the chance-one entry with its
            // heal amount and implementation.
            LootDrop drop = Assert.Single(table.Roll());
            Assert.Equal(7, drop.healAmount);
            Assert.Same(Content.Walk, drop.implementation);
        }
    }

    [Fact]
    public void TheUIStackHidesWhatItCoversAndShowsItAgainOnPop()
    {
        UIManager ui = UIManager.Instance;
        // Each push hides the panel beneath it, and the first push also hides the main menu.
        ui.Push<SettingsUI>();
        ui.Push<MetaTreeUI>();
        Assert.False(Panel<MainMenuUI>().IsActive || Panel<SettingsUI>().IsActive);
        ui.Pop();
        Assert.False(Panel<MetaTreeUI>().IsActive);
        Assert.True(Panel<SettingsUI>().IsActive);
        // ClearStack hides every pushed panel and does not bring the main menu back.
        ui.ClearStack();
        Assert.False(Panel<SettingsUI>().IsActive || Panel<MainMenuUI>().IsActive);
        // Popping an empty stack must not show any panel, so once the World header is removed no
        // other panel header remains.
        ui.Pop();
        Assert.DoesNotContain("[", Do("wait 0.3").Replace("[World]", ""));
    }

    [Fact]
    public void ATransitionFadesAndCallsBackWhileTimeIsStopped()
    {
        TransitionUI transition = Panel<TransitionUI>();
        // With time stopped, the test shows that the fade still advances.
        Time.timeScale = 0f;
        bool faded = false;
        transition.FadeIn(() => faded = true, "Loading");
        // After 0.3 seconds the fade is not done yet. By 0.6 seconds it has called back and shows
        // its message.
        Wait(0.3f);
        Assert.False(faded);
        Assert.Contains("Message: Loading", Do("wait 0.3"));
        Assert.True(faded);
        // FadeOut's callback clears the flag, so a false value afterwards means it ran.
        transition.FadeOut(() => faded = false);
        Wait(0.6f);
        Assert.False(faded);
        Assert.DoesNotContain("[TransitionUI]", Do("look"));
    }

    [Fact]
    public void LootPopupsShowAtMostTheirMaximum_AndTheRestAfter()
    {
        LootPopupUI popup = Panel<LootPopupUI>();
        // Five popups are queued at once, but only three show at first.
        for (int i = 0; i < 5; i++) popup.Enqueue(null, $"Item{i}");
        Assert.Equal(3, Do("wait 0.1").Split("Item: ").Length - 1);
        // Two seconds later the first ones have gone and the fourth and fifth show. After another
        // two seconds all are gone.
        Assert.Contains("Item: Item3", Do("wait 2"));
        Assert.Contains("Item: Item4", Screen);
        Assert.DoesNotContain("Item: Item0", Screen);
        Assert.DoesNotContain("[LootPopupUI]", Do("wait 2"));
    }

    [Fact]
    public void TheTooltipFollowsTheMouse()
    {
        TooltipUI tooltip = Panel<TooltipUI>();
        tooltip.Show("Walk", "Moves");
        Mouse.current.position.value = new Vector2(100f, 50f);
        Assert.Contains("Title: Walk", Do("wait 0.1"));
        // The tooltip sits 15 units right of and 15 below the mouse, so (100, 50) becomes (115,
        // 35).
        Assert.Equal(new Vector2(115f, 35f), (Vector2)tooltip.transform.position);
    }

    [Fact]
    public void TheTerminalBobsAroundWhereItStands()
    {
        Play();
        Transform terminal = StandIn.Objects.First(o => o.name == "Terminal" && o.activeInHierarchy).transform;
        // The terminal is expected to rest at height 3. min and max start there and track its
        // lowest and highest y.
        float start = 3f, min = start, max = start;
        // Over 240 frames the bob must reach both extremes, each between 0.09 and 0.1 from 3.
        for (int i = 0; i < 240; i++)
        {
            Wait(Session.FrameTime);
            min = Mathf.Min(min, terminal.localPosition.y);
            max = Mathf.Max(max, terminal.localPosition.y);
        }
        Assert.InRange(max - start, 0.09f, 0.1f);
        Assert.InRange(start - min, 0.09f, 0.1f);
    }

    [Fact]
    public void TheSpawnerPlacesItsCountOfEnemiesWithinItsRadius()
    {
        Do("scene UITest");
        EnemyController[] enemies = Enemies();
        // The UITest scene's spawner is expected to place 5 enemies, each within 8 units of the
        // origin and each of a type from the content's enemy list.
        Assert.Equal(5, enemies.Length);
        Assert.All(enemies, e => Assert.True(((Vector2)e.transform.position).magnitude <= 8f && Content.Enemies.Contains(e.Definition)));
    }

    [Fact]
    public void TheDeathAndVictoryScreensShowTheRunsTimeAsMinutesAndSeconds()
    {
        // 125.7 seconds shows as 02:05, so fractions are dropped, and 3599.9 shows as 59:59.
        Panel<DeathUI>().SetStats(1, 2, 125.7f, 3);
        Panel<VictoryUI>().SetStats(1, 2, 3599.9f, 3);
        // ShowInstant puts both panels on screen at once, so a single look reads both times.
        Panel<DeathUI>().ShowInstant();
        Panel<VictoryUI>().ShowInstant();
        Assert.Contains("Time: 02:05", Do("look"));
        Assert.Contains("Time: 59:59", Screen);
    }
}
