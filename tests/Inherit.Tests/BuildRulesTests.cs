using System.Linq;
using InheritHost;
using Xunit;

/// <summary>The rules of CompilationManager, PseudoCodeGenerator and MetaProgressionManager.</summary>
public class BuildRulesTests : World
{
    [Fact]
    public void CompiledStatsAddTheParentChainAndMetaBonuses_ThenApplyEveryPassive()
    {
        Meta.AddCommits(5);
        Meta.TryPurchase(Content.Nodes[0]);
        Play();
        ClassDefinition_SO paladin = Fields.Asset<ClassDefinition_SO>("Paladin", new
        {
            _className = "Paladin", _parentClass = Content.Warrior, _stats = new StatBlock { damage = 3 },
            _passives = new[]
            {
                Fields.Set(new PassiveEffect(), new { _affectedStat = StatType.Damage, _multiplier = 2f, _flatBonus = 1f }),
                Fields.Set(new PassiveEffect(), new { _affectedStat = StatType.Speed, _multiplier = 1f, _flatBonus = 0.5f })
            }
        });
        Compilation.Build.currentClass = paladin;
        Compilation.Compile();

        CompiledStats stats = Compilation.CurrentStats;
        Assert.Equal(175, stats.hp);
        Assert.Equal(4.5f, stats.speed);
        Assert.Equal(23, stats.damage);
        Assert.Equal(new[] { "Armor" }, stats.activePassives.Take(1).Select(p => p.Name));
        Assert.Equal(175, Player.MaxHP);
    }

    [Fact]
    public void ANewRunStartsFromTheMetaUnlocks_OrFromTheDefaults()
    {
        Do("click Play");
        PlayerBuild build = Compilation.Build;
        Assert.Equal(new[] { Content.Warrior }, build.foundClasses);
        Assert.Equal(new[] { Content.Movable }, build.foundInterfaces);
        Assert.Equal(new[] { Content.Walk }, build.foundImplementations);
        Assert.Equal(2, build.maxInterfaceSlots);

        Meta.AddCommits(100);
        foreach (MetaNodeDefinition_SO node in Content.Nodes) Assert.True(Meta.TryPurchase(node));
        Compilation.StartNewRun();
        Assert.Equal(new[] { Content.Mage }, build.foundClasses);
        Assert.Equal(new[] { Content.Dashable }, build.foundInterfaces);
        Assert.Equal(new[] { Content.Sprint }, build.foundImplementations);
        Assert.Equal(3, build.maxInterfaceSlots);
        Assert.Equal(20, Meta.BonusHP);
    }

    [Fact]
    public void TheBuildsEditsKeepToTheirRules()
    {
        Play();
        CompilationManager c = Compilation;
        Assert.False(c.EquipInterface(Content.Movable, Content.Sprint));
        Assert.False(c.HasGateAccess(GateType.Water));
        Assert.True(c.HasGateAccess(GateType.Pit) && c.HasGateAccess(GateType.None));
        Assert.True(c.EquipInterface(Content.Dashable, Content.Blink));
        Assert.True(c.HasGateAccess(GateType.Water));
        Assert.False(c.HasFreeSlot());
        InterfaceDefinition_SO third = Fields.Asset<InterfaceDefinition_SO>("IThird", new { _interfaceName = "IThird" });
        Assert.False(c.EquipInterface(third, null));

        Assert.False(c.UnequipInterface(third));
        Assert.False(c.ChangeImplementation(third, Content.Sprint));
        Assert.True(c.ChangeImplementation(Content.Movable, Content.Sprint));
        Assert.Same(Content.Sprint, c.Build.interfaceSlots[0].activeImplementation);
        Assert.True(c.UnequipInterface(Content.Dashable));
        Assert.True(c.HasFreeSlot());

        c.SetOverride(Content.OnHit, Content.Thorns);
        Assert.Same(Content.Thorns, c.Build.overrides[Content.OnHit]);
        c.RemoveOverride(Content.OnHit);
        Assert.Empty(c.Build.overrides);

        Assert.Equal(new[] { Content.Walk }, c.GetAvailableImplementations(Content.Movable));
        Assert.Empty(c.GetAvailableOverrides(Content.OnHit));
        c.AddImplementation(Content.Sprint);
        c.AddOverride(Content.Thorns);
        Assert.Equal(new[] { Content.Walk, Content.Sprint }, c.GetAvailableImplementations(Content.Movable));
        Assert.Equal(new[] { Content.Thorns }, c.GetAvailableOverrides(Content.OnHit));
    }

    [Fact]
    public void EachAddIgnoresWhatWasAlreadyFound()
    {
        Play();
        int found = 0;
        Compilation.LootAcquired += (name, icon) => found++;
        Compilation.AddClassScroll(Content.Warrior);
        Compilation.AddInterfaceContract(Content.Movable);
        Compilation.AddImplementation(Content.Walk);
        Compilation.AddOverride(Content.Thorns);
        Compilation.AddOverride(Content.Thorns);
        Assert.Equal(1, found);
        Assert.Single(Compilation.Build.foundClasses);
        Assert.Contains("Item: Override: Thorns", Do("wait 0.1"));
    }

    [Fact]
    public void PseudoCodeShowsTheClassItsStatsPassivesMethodsAndOverrides()
    {
        PlayerBuild build = new PlayerBuild { currentClass = Content.Warrior };
        build.interfaceSlots.Add(new InterfaceSlot(Content.Movable, Content.Walk));
        build.interfaceSlots.Add(new InterfaceSlot(Content.Dashable, null));
        build.overrides[Content.OnHit] = Content.Thorns;
        CompiledStats stats = new CompiledStats { hp = 150, speed = 4f, damage = 8 };
        stats.activePassives.AddRange(Content.Warrior.Passives);

        Assert.Equal(string.Join("\n",
            "class Player : Warrior, IMovable, IDashable", "{",
            "    // HP: 150  |  Speed: 4.0  |  Dmg: 8", "",
            "    // Passives:", "    // Armor", "",
            "    void Move()", "    {", "        position += input * speed;", "    }", "",
            "    void Dash()", "    {", "        /* not implemented */", "    }", "",
            "    override void OnHit()", "    {", "        attacker.TakeDamage(3);", "    }", "", "}"),
            PseudoCodeGenerator.Generate(build, stats).Replace("\r", ""));
        Assert.StartsWith("class Player : Object\n{", PseudoCodeGenerator.Generate(new PlayerBuild(), new CompiledStats()));
    }

    [Fact]
    public void MetaNodesAreBoughtOnlyWhenAffordableUnlockedOnceAndAfterTheirPrerequisites()
    {
        MetaNodeDefinition_SO memory = Content.Nodes[0], mage = Content.Nodes[1];
        Assert.False(Meta.CanPurchase(memory));
        Meta.AddCommits(20);
        Assert.False(Meta.CanPurchase(mage));

        Assert.Contains("CommitCount: 20", Do("click MetaTree"));
        Do("click ExtraMemory", "click Purchase");
        Assert.Contains("CommitCount: 15", Screen);
        Assert.True(Meta.IsUnlocked(memory));
        Assert.False(Meta.CanPurchase(memory));
        Assert.False(Meta.TryPurchase(memory));
        Assert.True(Meta.CanPurchase(mage));

        Session.Start();
        Assert.Equal(15, Meta.TotalCommits);
        Assert.True(Meta.IsUnlocked(Content.Nodes[0]));
        Assert.Equal(20, Meta.BonusHP);

        Meta.ResetProgress();
        Session.Start();
        Assert.Equal(0, Meta.TotalCommits);
        Assert.Equal(0, Meta.BonusHP);
        Assert.False(Meta.IsUnlocked(Content.Nodes[0]));
    }
}
