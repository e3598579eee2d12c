/*
 * Plays one-player runs through Session commands. After "seed 1" the spawner places the same
 * enemies each time, and Launch.Throw aims at a part of the live enemy found by Launch.Enemy and
 * Part. Some tests first edit the spawner's wave settings in turns so that a wave holds the wanted
 * kind or extra. The tests then wait in game time and check the shown text, PlayerPrefs counters
 * and the projectiles present. The coin figures follow from the power-up prices seen here:
 * ThreePow 20, ExpShoot 25 and XuyenShoot 20.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One player's run, from the host's typed commands: the start, the throw, hits and kills, each
/// spear type, armour, apples, waves and power-ups.
/// </summary>
public class OnePlayerTests
{
    [Fact]
    public void PlayerOneStartsARunWithThePlayerTheHudAndTheFirstWave()
    {
        var session = Launch.With("Player Coin", 300);
        string shown = session.Play("seed 1", "click PlayerOne", "wait 1.5", "show");

        // The HUD is the first panel shown and carries in the 300 saved coins.
        Assert.StartsWith("== HUD\n  Score: 0\n  Coins: 300\n", shown.Substring(shown.IndexOf("== ")));
        // The player starts at (-13, -4) with one head point and two body points, and takes input.
        Assert.Contains("Player at (-13.0, -4.0): head 1, body 2, input on", shown);
        var archer = Launch.Enemy().transform.position;
        // The first archer stands between x 0 and 6 units short of the right edge, and at least 6
        // units inside the top and bottom edges.
        Assert.InRange(archer.x, 0f, Resolution.screenInWorldPoint.x - 6);
        Assert.InRange(archer.y, -Resolution.screenInWorldPoint.y + 6, Resolution.screenInWorldPoint.y - 6);
        Assert.Contains("Archer at ", shown);
    }

    [Fact]
    public void ADragShowsTheAimAndTheReleaseThrowsASpearAgainstTheDrag()
    {
        var session = Launch.First();
        string shown = session.Play("click PlayerOne", "drag -5 0 -8 -1");
        // While dragging, an aim line runs from the drag's start to its current point, and the
        // Attack trigger is set.
        Assert.Contains("aim line from (-5.0, 0.0) to (-8.0, -1.0)", shown);
        Assert.Equal("Attack", PlayerController.instance.GetComponent<Animator>().lastTrigger);

        shown = session.Play("wait 0.3", "show");
        var spear = Object.FindObjectsOfType<PlayerBullet>().Single();
        // The spear is parented under the WeaponFactory. A drag pulled down and left sends it up
        // and right at an x speed above 25, against the drag.
        Assert.Equal(WeaponFactory.instance.transform, spear.transform.parent);
        Assert.True(spear.r2.velocity.x > 25 && spear.r2.velocity.y > 0);
        Assert.Contains("PlayerSpear at (", shown);
    }

    [Fact]
    public void AHeadshotKillsPaysTheComboAndTheNextWaveFollows()
    {
        var session = Launch.First();
        session.Play("seed 1", "click PlayerOne", "wait 1.5");
        var archer = Launch.Enemy().transform;
        float x = archer.position.x;
        string shown = session.Play(Launch.Throw(archer.gameObject.Part("Head")), "wait 0.8", "show");

        // A head kill adds one to the score and 4 coins, shown as fly text. The dead archer is
        // knocked more than one unit right, and the spear stays in its head.
        Assert.Contains("Score: 1\n  Coins: 4\n  FlyText:  + 4", shown);
        Assert.Contains("head 0, body 2, dead", shown);
        Assert.True(archer.position.x > x + 1);
        Assert.Contains("PlayerSpear at", shown);
        Assert.Contains("in Archer's Head", shown);
        // The headshot is saved under "Head Shot", and one second later exactly one enemy of the
        // next wave is alive.
        Assert.Equal(1, PlayerPrefs.GetInt("Head Shot"));
        session.Play("wait 1");
        Assert.Single(Object.FindObjectsOfType<Enemy>(), e => !e.isDeath);
    }

    [Fact]
    public void AHunterSpearBoughtInTheShopKillsAnArcherWithALegHit()
    {
        var session = Launch.First();
        session.Play("click AddCoin", "click Shop");
        session.Buy("Hunter Spear");
        session.Play("click CloseShopView", "seed 1", "click PlayerOne", "wait 1.5");
        string shown = session.Play(Launch.Throw(Launch.Enemy().Part("Leg")), "wait 1", "show");

        // With the Hunter Spear, the archer dies from a leg hit.
        Assert.Contains("head 0, body 2, dead", shown);
        Assert.Contains("in Archer's Leg", shown);
        Assert.Contains("Score: 1", shown);
    }

    [Fact]
    public void AWoodShieldTakesTwoThrowsAndBreaksOnTheThird()
    {
        var session = Launch.First();
        // Setting hasShield1 on the first wave's bow settings before the run gives its archer a
        // wood shield.
        Object.FindObjectsOfType<EnemySpawner>()[0].turns[0].bow.hasShield1 = 1;
        session.Play("seed 1", "click PlayerOne", "wait 1.5");
        var archer = Launch.Enemy();
        // The aim point is one unit left of the body, on the player's side, so each spear lands in
        // the shield.
        string throwAtBody = Launch.Throw(archer.Part("Body") + new Vector3(-1, 0));

        Assert.EndsWith("; WoodShield", session.Line("Archer at"));
        Assert.Contains("in Archer's WoodShield", session.Play(throwAtBody, "wait 0.8", "show"));
        // The shield line counts the hits: no number, then 2, then 3. After the third throw the
        // shield is gone, and the archer is still at full head and body.
        Assert.EndsWith("; WoodShield 2", session.Line("Archer at"));
        session.Play(throwAtBody, "wait 0.8");
        Assert.EndsWith("; WoodShield 3", session.Line("Archer at"));
        session.Play(throwAtBody, "wait 0.8");
        Assert.EndsWith("head 1, body 2", session.Line("Archer at"));
    }

    [Fact]
    public void ASpearThroughAnArchersAppleCountsItForTheRunAndTheSavedTotal()
    {
        var session = Launch.First();
        // hasApple set to 1 gives the archer an apple, which is then found by its Apple tag.
        Object.FindObjectsOfType<EnemySpawner>()[0].turns[0].bow.hasApple = 1;
        session.Play("seed 1", "click PlayerOne", "wait 1.5");
        var apple = GameObject.FindGameObjectWithTag("Apple");
        string shown = session.Play(Launch.Throw(apple.transform.position), "wait 0.8", "show");

        Assert.Contains("Apple at", shown);
        Assert.Contains("on PlayerSpear", shown);
        // The apple ends up on the spear, is saved as "Current Apple", and shows on the menu after
        // pausing and going back.
        Assert.Equal(1, PlayerPrefs.GetInt("Current Apple"));
        Assert.Contains("Apples: 1", session.Play("click OnPause", "click BackMainMenu", "show"));
    }

    [Fact]
    public void EachWaveComesWhenTheLastIsDeadWithKindsAndExtrasByItsOdds()
    {
        var session = Launch.First();
        var turns = Object.FindObjectsOfType<EnemySpawner>()[0].turns;
        // Only spearmen can appear in the second wave, each with a helmet. Killing wave one's
        // archer and waiting 4.5 seconds brings two of them.
        turns[1].enemies.ForEach(e => e.percentExist = e.type == EnemyPrefabType.spear ? 1 : 0);
        turns[1].spear.hasHelmet1Percent = 1;
        session.Play("seed 1", "click PlayerOne", "wait 1.5");
        session.Play(Launch.Throw(Launch.Enemy().Part("Head")), "wait 4.5");

        string shown = session.Play("show");
        Assert.Equal(2, shown.Split('\n').Count(l => l.StartsWith("Spearman at") && l.EndsWith("head 1, body 2; Helmet")));
    }

    /// <summary>
    /// A swordsman comes in from beyond the right edge of the view, its reflecting sphere with it,
    /// and the sphere sends a spear back.
    /// </summary>
    [Fact]
    public void AnArmouredSwordsmanWalksInAndItsSphereSendsTheSpearBack()
    {
        var session = Launch.First();
        var turn = Object.FindObjectsOfType<EnemySpawner>()[0].turns[0];
        // Only swordsmen can appear in the first wave, and hasArmor2Percent 1 gives each an
        // IronHelmet and a ReflectSphere; after 7.7 seconds exactly one RedSpere is present.
        turn.enemies.ForEach(e => e.percentExist = e.type == EnemyPrefabType.sword ? 1 : 0);
        turn.sword.hasArmor2Percent = 1;
        session.Play("click PlayerOne", "wait 7.7");
        var sphere = Object.FindObjectsOfType<RedSpere>().Single();
        Assert.EndsWith("head 1, body 2; IronHelmet, ReflectSphere", session.Line("Swordsman at"));

        session.Play(Launch.Throw(sphere.transform.position), "wait 0.6");
        // A spear thrown at the sphere comes back toward the player at an x speed below -20.
        Assert.True(Object.FindObjectsOfType<PlayerBullet>().Single().r2.velocity.x < -20);
    }

    [Fact]
    public void PowerUpsArePaidShownAndChangeTheNextThrow()
    {
        var session = Launch.With("Player Coin", 100);
        // ThreePow takes 20 of the 100 coins and is queued for the next throw. That throw makes
        // three spears and clears the effect.
        session.Play("seed 1", "click PlayerOne", "wait 1.5", "click ThreePow");
        Assert.Contains("Coins: 80", session.Play("show"));
        Assert.EndsWith("; effect ThreePow; next throw ThreePow", session.Line("Player at"));
        session.Play("drag -5 0 -8 1", "wait 0.5");
        Assert.Equal(3, Object.FindObjectsOfType<PlayerBullet>().Length);
        Assert.EndsWith("booster none", session.Line("Player at"));

        session.Play("wait 1", "click ExpShoot");
        Assert.Contains("Coins: 55", session.Play("show"));
        // ExpShoot takes 25, from 80 to 55. A body hit with it shows a BoomEXP, and the kill adds
        // one coin, reaching 56.
        string shown = session.Play(Launch.Throw(Launch.Enemy().Part("Body")), "wait 0.8", "show");
        Assert.Contains("effects: ", shown);
        Assert.Contains("BoomEXP at", shown);
        Assert.Contains("Coins: 56", shown);
        Assert.Contains("Score: 1", shown);

        session.Play("click XuyenShoot", Launch.Throw(new Vector3(5, 0)), "wait 0.3");
        // XuyenShoot takes 20, from 56 to 36. It puts the second child of the flying spear, the
        // one whose r2 is set, on the "Xuyen" layer.
        Assert.Equal(LayerMask.NameToLayer("Xuyen"), Object.FindObjectsOfType<PlayerBullet>().Single(b => b.r2 != null).transform.GetChild(1).gameObject.layer);
        Assert.Contains("Coins: 36", session.Play("show"));
    }
}
