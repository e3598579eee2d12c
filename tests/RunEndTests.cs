/*
 * Tests the end of a run. Enemies from Launch.Spawn or the seeded first wave shoot at the player,
 * a hit kills it, and the lose screen follows one second after the death. Results are read from
 * the shown text, Time.time and timeScale, PlayerPrefs, and component states such as the enemy AI
 * and the spawner. Deaths come either from the first archer after "seed 1" or from a direct
 * Player.ins.TakeDamage call.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The end of a run, from the host's typed commands: the enemies fight back, the player dies,
/// pause and the lose screen.
/// </summary>
public class RunEndTests
{
    [Fact]
    public void EachKindShootsAtThePlayerAndTheSwordsmanWalksInToThrowStraight()
    {
        var session = Launch.First();
        var sword = Launch.Spawn(EnemyPrefabType.sword, 8, -4);
        session.Play("wait 2");
        // Spawned at x 8, the swordsman walks to about x 2 in two seconds. About 1.45 seconds
        // later it stands at -1.1 and has thrown a knife at speed 20.
        Assert.Equal(2f, sword.transform.position.x, 1);

        string shown = session.Play("wait 1.45", "show");
        Assert.Contains("Swordsman at (-1.1, -4.0)", shown);
        var knife = Object.FindObjectsOfType<KnifeBullet>().Single();
        Assert.Equal(20f, knife.r2.velocity.magnitude, 2);

        Launch.Spawn(EnemyPrefabType.bow, 2, 2);
        Launch.Spawn(EnemyPrefabType.spear, 6, 2);
        // Archer, spearman and mage each fire their own projectile within 1.4 seconds; with
        // canTeleportPercent 1, the mage spawned at y -8 ends up between y -3 and -2.
        var mage = Launch.Spawn(EnemyPrefabType.staff, 10, -8, turn => turn.staff.canTeleportPercent = 1);
        shown = session.Play("wait 1.4", "show");
        Assert.Contains("Arrow at", shown);
        Assert.Contains("EnemySpear at", shown);
        Assert.Contains("FireBall at", shown);
        Assert.InRange(mage.transform.position.y, -3f, -2f);
    }

    [Fact]
    public void AShotThatReachesThePlayerKillsItAndTheRunStops()
    {
        var session = Launch.First();
        string shown = session.Play("seed 1", "click PlayerOne", "wait 4.2", "show");

        // After "seed 1", the first archer's shot hits the head within 4.2 seconds, which kills
        // the player, turns input off, and disables the enemy AI and the spawner.
        Assert.Contains("head 0, body 2, dead, input off", shown);
        Assert.Contains("in Player's Head", shown);
        Assert.False(Launch.Enemy().GetComponent<Enemy>().ai.enabled);
        Assert.False(Object.FindObjectsOfType<EnemySpawner>()[0].enabled);
        session.Play("wait 0.5");
        // Half a second later every rigidbody of the dead player is non-kinematic, and the body
        // has fallen below its starting height of -4.
        Assert.All(Player.ins.dead.rbs, r => Assert.False(r.isKinematic));
        Assert.True(Player.ins.transform.position.y < -4.1f);
    }

    [Fact]
    public void PauseStopsTimeUntilResumeAndReplayOrBackMainMenuLeaveIt()
    {
        var session = Launch.First();
        session.Play("click PlayerOne", "wait 1.2");
        session.Play("click OnPause");
        string paused = session.Show();
        // While paused, two seconds of waiting change neither the shown panel nor Time.time.
        float time = Time.time;
        Assert.StartsWith("== Pause", paused);
        session.Play("wait 2");
        Assert.Equal(paused, session.Show());
        Assert.Equal(time, Time.time);

        session.Play("click Resume", "wait 0.5");
        Assert.StartsWith("== HUD", session.Show());
        // After Resume, a 0.5 wait advances Time.time by 0.52, to three places.
        Assert.Equal(time + 0.52f, Time.time, 3);
        // Coins written straight into PlayerPrefs appear on Replay's HUD and on the menu, so both
        // read the saved count. Replay starts with no archer yet, and BackMainMenu sets timeScale
        // back to 1.
        PlayerPrefs.SetInt("Player Coin", 70);
        Assert.Contains("== HUD\n  Score: 0\n  Coins: 70", session.Play("click OnPause", "click Replay", "show"));
        Assert.DoesNotContain("Archer at", session.Show());
        Assert.Contains("== MainMenu\n  Coins: 70\n", session.Play("click OnPause", "click BackMainMenu", "show"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ASecondAfterTheDeathTheLoseScreenShowsTheRunAndANewRecord()
    {
        var session = Launch.First();
        session.Play("seed 1", "click PlayerOne", "wait 1.5");
        session.Play(Launch.Throw(Launch.Enemy().Part("Head")), "wait 0.8");
        // After the head kill, the next wave kills the player within 6.5 seconds, but the lose
        // screen only appears a second after the death.
        session.Play("wait 6.5");
        Assert.True(Player.ins.isDeath);
        Assert.DoesNotContain("== Lose", session.Show());

        string shown = session.Play("wait 1", "show");
        // The lose screen totals the run: x4 coins from one headshot, one hit from one shot, and a
        // best of 1 saved with the Best trigger fired.
        Assert.Contains("== Lose\n  Score: Score: 1\n  Coins: x4\n  Headshots: x1\n  Apples: x0\n  Hits: x1\n  Shots: x1\n  Best: Best:1\n  NewBest: New best\n", shown);
        Assert.Equal(1, PlayerPrefs.GetInt("Best Score"));
        Assert.Equal("Best", Object.FindObjectsOfType<LoseManager>()[0].bestAnim.GetComponent<Animator>().lastTrigger);
        Assert.Contains("buttons: RewardVideo NewGame", shown);

        Assert.Contains("== HUD\n  Score: 0\n", session.Play("click NewGame", "show"));
    }

    [Fact]
    public void TheLoseScreensButtonsPayTheVideoSignInRateAndGoHome()
    {
        var session = Launch.First();
        session.Play("seed 1", "click PlayerOne", "wait 1.5");
        session.Play(Launch.Throw(Launch.Enemy().Part("Head")), "wait 0.8", "wait 7.5");

        // The reward video multiplies the 4 coins by the rolled x3 to give 12, saves them in
        // "Player Coin", and leaves only NewGame.
        string shown = session.Play("click RewardVideo", "show");
        Assert.Contains("Ads: rewarded video watched", shown);
        Assert.Contains("Coins: x12\n", shown);
        Assert.Contains("RewardBonus: x3\n", shown);
        Assert.Contains("buttons: NewGame", shown);
        Assert.Equal(12, PlayerPrefs.GetInt("Player Coin"));

        shown = session.Play("click LeaderBoard", "click Rate", "click BackHome", "show");
        // LeaderBoard signs in, submits score 1 and sets "Login Leaderboard" to 1. Rate opens the
        // rate page, and BackHome shows the menu with the 12 coins.
        Assert.Contains("GameServices: signed in\nGameServices: score 1 submitted to leaderboard_top_solo_player\nGameServices: leaderboard_top_solo_player: 1\n", shown);
        Assert.Equal(1, PlayerPrefs.GetInt("Login Leaderboard"));
        Assert.Contains("Ads: rate page opened", shown);
        Assert.Contains("== MainMenu\n  Coins: 12\n", shown);
    }

    /// <summary>
    /// The lose screen waits a second after the death; a new run or the menu taken in that second
    /// drops it.
    /// </summary>
    [Theory]
    [InlineData("Replay", "== HUD")]
    [InlineData("BackMainMenu", "== MainMenu")]
    public void LeavingInTheSecondAfterADeathDropsTheLoseScreen(string button, string panel)
    {
        var session = Launch.First();
        session.Play("click PlayerOne");
        Player.ins.TakeDamage(BodyType.Head);
        // Leaving through pause half a second after the death ends on the chosen panel, and the
        // lose screen stays away after the second has passed.
        string shown = session.Play("wait 0.5", "click OnPause", "click " + button, "wait 1", "show");

        Assert.StartsWith(panel, shown.Substring(shown.IndexOf("== ")));
        Assert.DoesNotContain("== Lose", shown);
    }
}
