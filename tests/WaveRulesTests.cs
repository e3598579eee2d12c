using System.Collections.Generic;
using System.Linq;
using DemoObserver;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that waves rest on: the spawner's rounds and the factory's choice of kind and extras.
/// </summary>
public class WaveRulesTests
{
    /// <summary>
    /// A round starts a second after the last enemy of the one before dies and counts its own
    /// enemies; the round climbs to the seventh wave and stays there.
    /// </summary>
    [Fact]
    public void RoundsClimbToTheSeventhWaveEachASecondAfterTheLastDeath()
    {
        var session = Launch.First();
        var spawner = Object.FindObjectsOfType<EnemySpawner>()[0];
        session.Play("click PlayerOne", "wait 1.1");
        Assert.Equal((0, 1), (spawner.turn, spawner.currentEnemyCount));

        Launch.Enemy().GetComponent<Enemy>().TakeDamage(BodyType.Head);
        session.Play("wait 0.9");
        Assert.Equal((1, 0), (spawner.turn, spawner.currentEnemyCount));
        session.Play("wait 0.2");
        Assert.Equal((1, 2), (spawner.turn, spawner.currentEnemyCount));

        spawner.turn = 6;
        spawner.currentEnemyCount = 1;
        EventDispatcher.Instance.PostEvent(EventID.OnEnemyDead, null);
        session.Play("wait 1.1");
        Assert.Equal((6, 5), (spawner.turn, spawner.currentEnemyCount));
    }

    /// <summary>
    /// The roll walks the running total of the wave's odds; a roll above it gives a spearman.
    /// </summary>
    [Fact]
    public void TheKindIsPickedByTheRunningTotalOfTheOdds()
    {
        Launch.First();
        var turn = ScriptableObject.CreateInstance<TurnInfor>();
        turn.enemies = new List<EnemyInfor>
        {
            new EnemyInfor { type = EnemyPrefabType.bow, percentExist = 0.3f },
            new EnemyInfor { type = EnemyPrefabType.staff, percentExist = 0.3f },
            new EnemyInfor { type = EnemyPrefabType.sword, percentExist = 0.2f }
        };
        for (int seed = 0; seed < 40; seed++)
        {
            Random.InitState(seed);
            float roll = Random.value;
            Random.InitState(seed);
            var expected = roll <= 0.3f ? EnemyPrefabType.bow : roll <= 0.6f ? EnemyPrefabType.staff : roll <= 0.8f ? EnemyPrefabType.sword : EnemyPrefabType.spear;
            Assert.Equal(expected, EnemyFactory.instance.GetEnumType(turn));
        }
    }

    /// <summary>
    /// Each kind's extras by the wave's chances: the first of exclusive extras wins one roll.
    /// </summary>
    [Theory]
    [InlineData(EnemyPrefabType.bow, "Archer at (2.0, 0.0): head 1, body 2; MetalShield, moving")]
    [InlineData(EnemyPrefabType.spear, "Spearman at (2.0, 0.0): head 1, body 2; Helmet")]
    [InlineData(EnemyPrefabType.staff, "Mage at (2.0, 0.0): head 1, body 2; TeleportStaff")]
    [InlineData(EnemyPrefabType.sword, "Swordsman at (2.0, 0.0): head 1, body 2; Helmet, WoodShield")]
    public void ExtrasAreRolledByTheWavesChances(EnemyPrefabType kind, string shown)
    {
        var session = Launch.First();
        Launch.Spawn(kind, 2, 0, turn =>
        {
            turn.bow = new BowEnemy { canMovePercent = 1, hasApple = 1, hasShield2 = 1 };
            turn.spear = new SpearEnemy { hasHelmet1Percent = 1, hasHelmet2Percent = 1 };
            turn.staff = new StaffEnemy { canTeleportPercent = 1, hasShieldPercent = 1, twoBallPercent = 1 };
            turn.sword = new SwordEnemy { hasArmor1Percent = 1, hasArmor2Percent = 1 };
        });
        Assert.Equal(shown, session.Line(shown.Split(' ')[0] + " at"));
        Assert.Equal(kind == EnemyPrefabType.bow, GameObject.FindGameObjectWithTag("Apple") != null);
    }

    /// <summary>
    /// The wave's asset serves every enemy of the wave, and each roll sets the extras afresh: a
    /// roll that misses after one that hit gives none.
    /// </summary>
    [Theory]
    [InlineData(EnemyPrefabType.spear, 7, "Spearman", "; Helmet", "body 2")]
    [InlineData(EnemyPrefabType.bow, 4, "Archer", "; WoodShield", "body 2")]
    [InlineData(EnemyPrefabType.staff, 3, "Mage", "; TeleportStaff", "; Staff")]
    [InlineData(EnemyPrefabType.sword, 1, "Swordsman", "; Helmet, WoodShield", "body 2")]
    public void AMissedRollAfterAHitLeavesTheNextEnemyWithoutTheExtra(EnemyPrefabType kind, int seed, string name, string extra, string plain)
    {
        var session = Launch.First();
        var turn = Object.FindObjectsOfType<EnemySpawner>()[0].turns[1];
        turn.enemies.ForEach(e => e.percentExist = e.type == kind ? 1 : 0);
        turn.spear = new SpearEnemy { hasHelmet1Percent = 0.5f };
        turn.bow = new BowEnemy { hasShield1 = 0.5f };
        turn.staff = new StaffEnemy { canTeleportPercent = 0.5f };
        turn.sword = new SwordEnemy { hasArmor1Percent = 0.5f };
        Random.InitState(seed);
        EnemyFactory.instance.GetObject(turn);
        EnemyFactory.instance.GetObject(turn);

        var shown = session.Show().Split('\n').Where(l => l.StartsWith(name + " at")).ToArray();
        Assert.EndsWith(extra, shown[0]);
        Assert.EndsWith(plain, shown[1]);
    }

    [Fact]
    public void AMovingArcherWalksUpAtItsSpeedFromItsFirstFrame()
    {
        var session = Launch.First();
        var archer = Launch.Spawn(EnemyPrefabType.bow, 2, 0, turn => turn.bow.canMovePercent = 1);
        session.Play("wait 1");
        Assert.Equal("Archer at (2.0, 2.0): head 1, body 2; moving", session.Line("Archer at"));
    }
}
