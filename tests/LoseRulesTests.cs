using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules under the run's end: the record, the reward roll and the ads' pace.
/// </summary>
public class LoseRulesTests
{
    /// <summary>
    /// Only more kills than the saved best make a new record: a tie is none.
    /// </summary>
    [Fact]
    public void ATieWithTheBestIsNoRecord()
    {
        var session = Launch.With("Best Score", 1);
        session.Play("click PlayerOne");
        Launch.Spawn(EnemyPrefabType.bow, 2, 0).GetComponent<Enemy>().TakeDamage(BodyType.Head);
        Player.ins.TakeDamage(BodyType.Head);

        Assert.Contains("Score: Score: 1\n", session.Play("wait 1.1", "show"));
        Assert.Contains("Best: Best:1\n  RewardBonus", session.Show());
        Assert.Equal(1, PlayerPrefs.GetInt("Best Score"));
    }

    /// <summary>
    /// One roll: up to 0.4 no reward, to 0.7 x2, to 0.9 x3, above x4.
    /// </summary>
    [Theory]
    [InlineData(1, "buttons: NewGame", "NoReward")]
    [InlineData(13, "RewardBonus: x2\nbuttons: RewardVideo NewGame", "Reward")]
    [InlineData(4, "RewardBonus: x3\nbuttons: RewardVideo NewGame", "Reward")]
    [InlineData(8, "RewardBonus: x4\nbuttons: RewardVideo NewGame", "Reward")]
    public void TheRewardMultiplierIsRolledInFourBands(int seed, string shown, string shownPanel)
    {
        var session = Launch.First();
        session.Play("click PlayerOne");
        Player.ins.TakeDamage(BodyType.Head);
        string lose = session.Play("seed " + seed, "wait 1.1", "show");

        Assert.Contains(shown, lose);
        var manager = Object.FindObjectsOfType<LoseManager>()[0];
        Assert.Equal(shownPanel == "Reward", manager.btnHasReward.activeSelf);
        Assert.Equal(shownPanel == "NoReward", manager.btnNoHasReward.activeSelf);
    }

    /// <summary>
    /// Pausing and the lose screen share one clock: an interstitial only once twelve seconds have
    /// passed since the last.
    /// </summary>
    [Fact]
    public void AnInterstitialComesAtMostOnceEveryTwelveSeconds()
    {
        var session = Launch.First();
        session.Play("click PlayerOne");
        Object.FindObjectsOfType<EnemySpawner>()[0].StopAllCoroutines();
        var ads = new[] { "wait 5", "wait 7.5", "wait 6" }
            .Select(wait => session.Play(wait, "click OnPause", "click Resume").Contains("Ads: interstitial shown"));
        Assert.Equal(new[] { false, true, false }, ads.ToArray());

        Player.ins.TakeDamage(BodyType.Head);
        Assert.DoesNotContain("Ads:", session.Play("wait 1.1"));
        session.Play("click NewGame");
        Object.FindObjectsOfType<EnemySpawner>()[0].StopAllCoroutines();
        session.Play("wait 12.5");
        Player.ins.TakeDamage(BodyType.Head);
        Assert.Contains("Ads: interstitial shown", session.Play("wait 1.1"));
    }
}
