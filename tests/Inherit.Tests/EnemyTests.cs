using System.Linq;
using InheritHost;
using UnityEngine;
using Xunit;

/// <summary>EnemyController's behaviours and LootPickup, in the UITest sandbox and in a run.</summary>
public class EnemyTests : World
{
    [Theory]
    [InlineData(EnemyBehaviour.Chase)]
    [InlineData(EnemyBehaviour.Swarm)]
    public void ChasersWaitOutsideAggro_ThenRunAtThePlayerAndHitOncePerCooldown(EnemyBehaviour behaviour)
    {
        Sandbox();
        EnemyController enemy = Enemy(behaviour, new Vector2(7f, 0f));
        Wait(0.5f);
        Assert.Equal(EnemyState.Idle, enemy.State);

        enemy.transform.position = Player.transform.position + new Vector3(5f, 0f);
        Wait(1f);
        Assert.Equal(EnemyState.Chasing, enemy.State);
        Wait(1.5f);
        Assert.Equal(EnemyState.Attacking, enemy.State);
        Assert.Equal(95, Player.CurrentHP);
        Wait(1f);
        Assert.Equal(90, Player.CurrentHP);
    }

    [Fact]
    public void ARushExploderHitsOnceAndDies()
    {
        Sandbox();
        EnemyController enemy = Enemy(EnemyBehaviour.RushExplode, new Vector2(3f, 0f));
        bool died = false;
        enemy.Died += e => died = true;
        Wait(2f);
        Assert.True(died);
        Assert.True(enemy == null);
        Assert.Equal(95, Player.CurrentHP);
    }

    [Fact]
    public void APatrollerWalksBackAndForthWhileIdle_ThenChases()
    {
        Sandbox();
        EnemyController enemy = Enemy(EnemyBehaviour.Patrol, new Vector2(-20f, 0f));
        float spawn = enemy.transform.position.x, min = spawn, max = spawn;
        for (int i = 0; i < 240; i++)
        {
            Wait(Session.FrameTime);
            min = Mathf.Min(min, enemy.transform.position.x);
            max = Mathf.Max(max, enemy.transform.position.x);
        }
        Assert.InRange(max - spawn, 1.9f, 2.2f);
        Assert.InRange(spawn - min, 1.9f, 2.2f);

        enemy.transform.position = Player.transform.position + new Vector3(-4f, 0f);
        Wait(0.5f);
        Assert.Equal(EnemyState.Chasing, enemy.State);
    }

    [Fact]
    public void AStaticEnemyNeverMoves_AndAttacksOnlyWithinRange()
    {
        Sandbox();
        EnemyController enemy = Enemy(EnemyBehaviour.Static, new Vector2(3f, 0f), range: 2f);
        Vector3 at = enemy.transform.position;
        Wait(2f);
        Assert.Equal(at, enemy.transform.position);
        Assert.Equal(100, Player.CurrentHP);

        Player.transform.position = at + new Vector3(1.5f, 0f);
        Wait(0.5f);
        Assert.Equal(EnemyState.Attacking, enemy.State);
        Assert.Equal(95, Player.CurrentHP);
        Assert.Equal(at, enemy.transform.position);
    }

    [Fact]
    public void AnAmbusherWaitsUntilThePlayerIsWithinHalfItsAggroRange()
    {
        Sandbox();
        EnemyController enemy = Enemy(EnemyBehaviour.Ambush, new Vector2(4f, 0f), aggro: 6f);
        Vector3 at = enemy.transform.position;
        Wait(1f);
        Assert.Equal(EnemyState.Idle, enemy.State);
        Assert.Equal(at, enemy.transform.position);

        Player.transform.position = at + new Vector3(-2.5f, 0f);
        Wait(0.3f);
        Assert.Equal(EnemyState.Chasing, enemy.State);
    }

    [Fact]
    public void AnEnemyDiesOnceAtZeroHP()
    {
        Sandbox();
        EnemyController enemy = Enemy(EnemyBehaviour.Chase, new Vector2(30f, 0f));
        int deaths = 0;
        enemy.Died += e => deaths++;
        enemy.TakeDamage(4, null);
        Assert.Equal(6, enemy.CurrentHP);
        enemy.TakeDamage(6, null);
        enemy.TakeDamage(6, null);
        Assert.Equal(1, deaths);
        Assert.True(enemy.IsDead);
        Wait(Session.FrameTime);
        Assert.True(enemy == null);
    }

    [Fact]
    public void ThePlayersAttacksKillARoomsEnemies_EachKillCountedAndPaid()
    {
        Play();
        EnemyController[] enemies = Enemies();
        int reward = enemies.Sum(e => e.Definition.CommitReward);
        foreach (EnemyController enemy in enemies)
            enemy.transform.position = Player.transform.position + new Vector3(1.3f, 0f);
        Do("hold j 3");

        Assert.All(enemies, e => Assert.True(e == null));
        Assert.Equal(enemies.Length, Run.Stats.enemiesKilled);
        Assert.Equal(reward, Run.Stats.commits);
        Assert.Contains($"CommitCount: {reward}", Screen);
        Assert.True(Run.CurrentRoom.isCleared);
    }

    public static TheoryData<string> Drops => new TheoryData<string> { "heal", "commits", "class", "interface", "implementation", "override" };

    [Theory]
    [MemberData(nameof(Drops))]
    public void ALootPickupAppliesItsDropWhenThePlayerWalksOverIt(string kind)
    {
        Play();
        foreach (EnemyController enemy in Enemies()) enemy.TakeDamage(999, null);
        int commits = Run.Stats.commits;
        Player.TakeDamage(50, null);
        LootDrop drop = kind switch
        {
            "heal" => new LootDrop { healAmount = 20 },
            "commits" => new LootDrop { commitAmount = 6 },
            "class" => new LootDrop { classScroll = Content.Rogue },
            "interface" => new LootDrop { interfaceContract = Content.Dashable },
            "implementation" => new LootDrop { implementation = Content.Sprint },
            _ => new LootDrop { overrideItem = Content.Thorns },
        };
        Run.CurrentRoom.controller.SpawnLootPickup(drop, Player.transform.position + new Vector3(3f, 0f));
        Wait(0.2f);
        Assert.Equal(100, Player.CurrentHP);

        Do("hold d 1");
        PlayerBuild build = Compilation.Build;
        Assert.True(kind switch
        {
            "heal" => Player.CurrentHP == 120,
            "commits" => Run.Stats.commits == commits + 6,
            "class" => build.foundClasses.Contains(Content.Rogue),
            "interface" => build.foundInterfaces.Contains(Content.Dashable),
            "implementation" => build.foundImplementations.Contains(Content.Sprint),
            _ => build.foundOverrides.Contains(Content.Thorns),
        });
        Assert.DoesNotContain(StandIn.Objects, o => o.GetComponent<LootPickup>() != null && Vector2.Distance(o.transform.position, Player.transform.position) < 3f);
    }
}
