/*
 * Plays the two-player mode through a Launch session by clicking buttons, waiting in game seconds
 * and dragging on either half of the screen. It checks the shown scene text, the HUD, animator
 * triggers and the controller's life counts. Two helpers find state the shown text lacks: Side
 * picks the one living player of a side, and Lives reads a side's count from GameController by
 * reflection. Damage is dealt directly through TakeDamage or by spears from Launch.Shoot, and
 * hearts are spawned through EffectFactory, so each rule is reached without playing whole rounds.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The two-player game, from the host's typed commands, and the rules of lives and hearts.
/// </summary>
public class TwoPlayerTests
{
    /// <summary>
    /// Single throws unless exactly one player of that side is alive, so calling it while a side
    /// waits to respawn fails the test.
    /// </summary>
    static Entity Side(string side)
    {
        return side == "Left" ? (Entity)Object.FindObjectsOfType<LeftPlayer>().Single(p => !p.isDeath) : Object.FindObjectsOfType<RightPlayer>().Single(p => !p.isDeath);
    }

    /// <summary>
    /// The side is lowercased into the private field name, e.g. "Left" reads leftPlayerHealth from
    /// GameController.ins.
    /// </summary>
    static int Lives(string side)
    {
        return (int)typeof(GameController).GetField(side.ToLower() + "PlayerHealth", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameController.ins);
    }

    [Fact]
    public void PlayerMultiPutsBothPlayersOnTheirSidesWithShieldsLivesAndHearts()
    {
        var session = Launch.First();
        string shown = session.Play("click PlayerMulti", "show");

        // The substring skips any text before the first screen heading, so the HUD is checked from
        // its start.
        Assert.StartsWith("== TwoPlayerHUD\n  LeftLife: 5\n  RightLife: 5\nbuttons: Pause\n", shown.Substring(shown.IndexOf("== ")));
        // The pattern fixes x at -10.8 or 10.8 and leaves y free from -3.9 to 3.9.
        Assert.Matches(@"LeftPlayer at \(-10\.8, -?[0-3]\.\d\): head 1, body 2, input on; energy shield", shown);
        Assert.Matches(@"RightPlayer at \(10\.8, -?[0-3]\.\d\): head 1, body 2, input on; energy shield", shown);
        Assert.DoesNotContain("energy shield", session.Play("wait 1.1", "show"));
        // No single-player character stands at x -13.0, where the main menu's player is shown in
        // the last test of this class.
        Assert.DoesNotContain("Player at (-13.0", shown);

        // No heart appears by 7.4 seconds, but one appears within 2 more, inside x ±4.45 and y 3
        // to 6. After 8 more seconds, 17.4 in all, two items exist.
        Assert.DoesNotContain("Heart", session.Play("wait 7.4", "show"));
        session.Play("wait 2");
        var heart = GameObject.FindGameObjectWithTag("Heart").transform.position;
        Assert.InRange(heart.x, -4.45f, 4.45f);
        Assert.InRange(heart.y, 3f, 6f);
        session.Play("wait 8");
        Assert.Equal(2, Object.FindObjectsOfType<Item>().Length);
    }

    [Fact]
    public void EachHalfThrowsForItsPlayerAndASpearHurtsTheOtherUnlessItsShieldIsUp()
    {
        var session = Launch.First();
        session.Play("seed 1", "click PlayerMulti");
        var left = Side("Left");
        var right = Side("Right");
        // The spear starts 5 left of and 0.5 above the right player and flies at it while its
        // spawn shield is up, so it vanishes without a hit.
        Launch.Shoot(WeaponType.PlayerSpear2P, right.transform.position + new Vector3(-5, 0.5f), Vector2.right);
        session.Play("wait 0.3");
        Assert.Equal((1, 2), (right.aboveHealth, right.belowHealth));
        Assert.Empty(Object.FindObjectsOfType<PlayerBullet_2P>());

        // Once the shield's time has passed, a drag starting on the left half (x -5) makes only
        // the left player attack. Its spear lowers the right player's body from 2 to 1 and stays
        // stuck in that body.
        session.Play("wait 1", "drag -5 0 -8.0000 -0.0143");
        Assert.Equal("Attack", left.GetComponent<Animator>().lastTrigger);
        Assert.Null(right.GetComponent<Animator>().lastTrigger);
        Assert.Contains("RightPlayer at (10.8, -2.7): head 1, body 1, input on", session.Play("wait 1", "show"));
        Assert.Contains("PlayerSpear2P at (9.8, -2.1) in RightPlayer's Body", session.Show());

        // A drag from the right half throws for the right player, and its spear takes the left
        // player's body down to 1.
        session.Play("drag 5 0 7.9858 -0.2915", "wait 1");
        Assert.Equal("Attack", right.GetComponent<Animator>().lastTrigger);
        Assert.Equal(1, left.belowHealth);
    }

    /// <summary>
    /// A spear through a heart gives a life to the side it flies away from, up to five, on both the
    /// lives and the icons.
    /// </summary>
    [Theory]
    [InlineData(1f, "Left", "Right")]
    [InlineData(-1f, "Right", "Left")]
    public void AHeartGoesToTheThrowerUpToFiveLives(float direction, string thrower, string other)
    {
        var session = Launch.First();
        session.Play("click PlayerMulti");
        // One head hit each takes both sides from 5 lives to 4 before the hearts.
        Side("Left").TakeDamage(BodyType.Head);
        Side("Right").TakeDamage(BodyType.Head);
        for (int heart = 0; heart < 2; heart++)
        {
            // Each pass spawns a heart at (0, 4) and throws through it. With direction 1 the spear
            // goes from x -3 toward +x; with -1 it goes from x 3 toward -x.
            EffectFactory.instance.GetObjectInPos(EffectPrefabType.Heart, new Vector3(0, 4));
            Launch.Shoot(WeaponType.PlayerSpear2P, new Vector2(-3 * direction, 4), new Vector2(direction, 0));
            session.Play("wait 0.3");
            // The hit consumes the heart, leaving no item.
            Assert.Empty(Object.FindObjectsOfType<Item>());
        }

        // The first heart brings the thrower to 5. The second finds it at the cap, so it stays 5,
        // while the other side keeps 4.
        Assert.Equal((5, 4), (Lives(thrower), Lives(other)));
        var ui = MultiPlayerUIManager.ins;
        // The UI manager's fields and the shown HUD must agree with the controller's counts.
        Assert.Equal((5, 4), thrower == "Left" ? (ui.left, ui.right) : (ui.right, ui.left));
        string shown = session.Show();
        Assert.Contains(thrower + "Life: 5\n", shown);
        Assert.Contains(other + "Life: 4\n", shown);
    }

    [Fact]
    public void ADeathCostsALifeTheLastEndsTheGameAndRePlayPauseAndHomeWork()
    {
        var session = Launch.First();
        // Waiting 1.5 seconds lets the spawn shields drop before the head hits.
        session.Play("click PlayerMulti", "wait 1.5");
        for (int death = 1; death <= 4; death++)
        {
            Side("Left").TakeDamage(BodyType.Head);
            Assert.Contains("LeftLife: " + (5 - death) + "\n", session.Show());
            // A killed left player is still absent 2.9 seconds later and is back, shielded, 0.2
            // seconds after that.
            session.Play("wait 2.9");
            Assert.DoesNotContain(Object.FindObjectsOfType<LeftPlayer>(), p => !p.isDeath);
            Assert.Contains("energy shield", session.Play("wait 0.2", "show"));
        }
        // The fifth death takes the last life, and an interstitial ad is logged. 3.5 seconds later
        // the Win screen names Player 2, with the item spawner disabled.
        Assert.Contains("Ads: interstitial shown", Launch.Logged(() => Side("Left").TakeDamage(BodyType.Head)));
        string shown = session.Play("wait 3.5", "show");
        Assert.Contains("== Win\n  Winner: Player 2 Win\n", shown);
        Assert.DoesNotContain("LeftPlayer", shown);
        Assert.False(Object.FindObjectsOfType<ItemSpawner>()[0].enabled);

        // RePlay starts over with 5 lives each.
        shown = session.Play("click RePlay", "show");
        Assert.Contains("LeftLife: 5\n  RightLife: 5\n", shown);
        Assert.Contains("LeftPlayer at", shown);
        session.Play("click Pause");
        // While paused, a second of waiting leaves Time.time unchanged; after Resume it moves
        // again.
        float time = Time.time;
        Assert.Contains("== TwoPlayerPause", session.Play("wait 1", "show"));
        Assert.Equal(time, Time.time);
        session.Play("click Resume", "wait 0.5");
        Assert.True(Time.time > time);

        // BackMainMenu removes both two-player sides and brings back the single player at (-13.0,
        // -4.0).
        shown = session.Play("click Pause", "click BackMainMenu", "show");
        Assert.StartsWith("== MainMenu", shown.Substring(shown.IndexOf("== ")));
        Assert.DoesNotContain("LeftPlayer", shown);
        Assert.DoesNotContain("RightPlayer", shown);
        Assert.Contains("Player at (-13.0, -4.0)", shown);
    }

    /// <summary>
    /// A side that died just before the other's last life waits for its respawn; RePlay at once
    /// starts the new game with one player a side, without that respawn.
    /// </summary>
    [Fact]
    public void RePlayAtOnceDropsTheOldGamesPendingRespawn()
    {
        var session = Launch.First();
        session.Play("click PlayerMulti", "wait 1.5");
        // Four left deaths, each followed by 3.1 seconds for its respawn, leave the left side one
        // life.
        for (int death = 1; death <= 4; death++)
        {
            Side("Left").TakeDamage(BodyType.Head);
            session.Play("wait 3.1");
        }
        // Right dies, and 1.3 seconds later, before its respawn, left loses its last life, ending
        // the game.
        Side("Right").TakeDamage(BodyType.Head);
        session.Play("wait 1.3");
        Side("Left").TakeDamage(BodyType.Head);
        // RePlay comes right away. The 3.5 seconds after it, 4.8 after the right death, pass the
        // time a respawn took above, so a single right player shows the old respawn never came.
        session.Play("click RePlay", "wait 3.5");

        Assert.Single(Object.FindObjectsOfType<RightPlayer>());
        Assert.Single(Object.FindObjectsOfType<LeftPlayer>());
    }
}
