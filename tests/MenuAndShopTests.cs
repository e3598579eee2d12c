/*
 * Checks the menu, saved progress and shop by driving a Session with typed commands and reading
 * back three things: what it shows, the PlayerPrefs keys it writes, and the live game objects.
 * Each test starts from Launch.First, which empties PlayerPrefs and resets static state. Progress
 * carries between launches only through PlayerPrefs, either in memory via Launch.Again or through
 * a file with SaveTo and Load. Shop tests open a tab, read its rows with Rows, and buy by item
 * name through Buy, which takes the row index from the row's "[Buy n" prefix and clicks that
 * button.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The menu, progress and shop, from the host's typed commands.
/// </summary>
public class MenuAndShopTests
{
    [Fact]
    public void FirstLaunchWritesDefaultsAndTheNextReadsThemBack()
    {
        // A first launch shows zero counts and the default kit: the Wooden Spear with type None,
        // no helmet, no booster, and sound and music both on.
        var session = Launch.First();
        string menu = session.Play("show");
        Assert.Contains("Coins: 0", menu);
        Assert.Contains("BestScore: 0", menu);
        Assert.Contains("Apples: 0", menu);
        Assert.Contains("Headshots: 0", menu);
        Assert.Contains("spear Wooden Spear (None), helmet none (None), booster none", menu);
        Assert.Contains("audio: sound on, music playing", menu);

        // One AddCoin gives 500000 coins, and the next launch shows 498000, so buying Spear Guard
        // cost 2000 coins.
        session.Play("click AddCoin", "click Shop", "click ChangeToHelmetShop");
        session.Buy("Spear Guard");
        string file = Path.GetTempFileName();
        // Quit runs before SaveTo, so anything written on quitting is in the file; Load then
        // restores those keys, and Launch.Again keeps PlayerPrefs as they are.
        session.Quit();
        PlayerPrefs.SaveTo(file);

        PlayerPrefs.Load(file);
        File.Delete(file);
        var next = Launch.Again();
        Assert.Contains("Coins: 498000", next.Play("show"));
        next.Play("click Shop", "click ChangeToHelmetShop");
        // Spear Guard stays at row 0 and is marked equipped after the relaunch, while No Helmet at
        // row 1 offers Equip rather than a price.
        Assert.Equal("[equipped] Spear Guard: Turns enemy spears", next.Rows()[0]);
        Assert.Equal("[Buy 1: Equip] No Helmet: Nothing on your head", next.Rows()[1]);
        Assert.Contains("helmet Spear Guard (BlockSpear)", next.Line("Player at"));
    }

    [Fact]
    public void AddCoinAddsHalfAMillionShownAndSaved()
    {
        var session = Launch.First();
        session.Play("click AddCoin", "click AddCoin");

        // Two clicks of 500000 each give 1000000, both on screen and under "Player Coin".
        Assert.Equal("Coins: 1000000", session.Line("Coins:"));
        Assert.Equal(1000000, PlayerPrefs.GetInt("Player Coin"));
    }

    [Fact]
    public void SoundAndMusicTogglesAreAppliedAndKeptForTheNextStart()
    {
        var session = Launch.First();
        session.Play("click ChangeSound", "click ChangeMusic");

        string shown = session.Play("show");
        // Each toggle shows twice: in its button's label and in the audio line, which reports what
        // is actually applied.
        Assert.Contains("ChangeSound(SoundOff) ChangeMusic(MusicOff)", shown);
        Assert.Contains("audio: sound off, music stopped", shown);
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));

        // Only sound is switched back before the relaunch, so the next start must read sound on
        // and music off from PlayerPrefs.
        session.Play("click ChangeSound");
        session = Launch.Again();
        shown = session.Play("show");
        Assert.Contains("ChangeSound(SoundOn) ChangeMusic(MusicOff)", shown);
        Assert.Contains("audio: sound on, music stopped", shown);
    }

    [Fact]
    public void OpenShopTurnsThrowInputOffUntilClosed()
    {
        var session = Launch.First();
        string open = session.Play("click Shop", "show");
        // An open shop replaces the PlayerOne button and turns the player's throw input off;
        // closing it restores both.
        Assert.Contains("== ShopView", open);
        Assert.DoesNotContain("PlayerOne", open);
        Assert.Contains("input off", session.Line("Player at"));

        string closed = session.Play("click CloseShopView", "show");
        Assert.DoesNotContain("== ShopView", closed);
        Assert.Contains("buttons: PlayerOne", closed);
        Assert.Contains("input on", session.Line("Player at"));
    }

    [Fact]
    public void EachTabListsItsItems()
    {
        var session = Launch.First();
        session.Play("click Shop");
        // The spear tab has 11 rows; Double Spear at row 6 is unlocked by rewarded-video views and
        // starts at 0 of 3.
        Assert.Equal(11, session.Rows().Length);
        Assert.Equal("[Buy 6: 0 / 3 Video] Double Spear: Two spears every fourth throw", session.Rows()[6]);

        session.Play("click ChangeToHelmetShop");
        Assert.Equal(7, session.Rows().Length);
        Assert.Equal("[Buy 3: 10 Apple] Arrow Guard: Turns arrows", session.Rows()[3]);
        // The chosen tab is marked TabSelected in the buttons line.
        Assert.Contains("ChangeToHelmetShop(TabSelected)", session.Line("buttons:"));

        session.Play("click ChangeToBoosterShop");
        Assert.Equal(new[] { "[Buy 1: 1500 Coin] Blue Sphere: A sphere that takes hits for you", "[Buy 2: 3000 Coin] Red Sphere: A sphere that sends shots back" }, session.Rows());

        string coins = session.Play("click ChangeToMoreCoins", "show");
        // The coins tab shows packs with PurchaseProduct buttons instead of rows, and going back
        // to spears removes those buttons.
        Assert.Empty(session.Rows());
        Assert.Contains("Pack: 20000 coins", coins);
        Assert.Contains("PurchaseProduct PurchaseProduct PurchaseProduct", coins);

        session.Play("click ChangeToSpearShop");
        Assert.Equal(11, session.Rows().Length);
        Assert.DoesNotContain("PurchaseProduct", session.Line("buttons:"));
    }

    [Fact]
    public void BoughtSpearIsPaidSavedAndShownOnThePlayer()
    {
        var session = Launch.First();
        session.Play("click AddCoin", "click Shop");
        session.Buy("Hunter Spear");

        // Hunter Spear cost 8000 coins, from 500000 to 492000. Its index 7 is saved as "Current
        // Spear" and its type under "Bullet", and the weapon manager's current spear has the same
        // number.
        Assert.Equal("Coins: 492000", session.Line("Coins:"));
        Assert.Equal("[equipped] Hunter Spear: Kills archers and spearmen in one hit", session.Rows()[0]);
        Assert.Contains("spear Hunter Spear (PhiChetCungVaGiao)", session.Line("Player at"));
        Assert.Equal(7, PlayerPrefs.GetInt("Current Spear"));
        Assert.Equal((int)PlayerSpearType.PhiChetCungVaGiao, PlayerPrefs.GetInt("Bullet"));
        Assert.Equal(7, WeaponManager.ins.GetCurSpear().number);
    }

    [Fact]
    public void BoughtHelmetIsSavedAndWornWithItsType()
    {
        var session = Launch.First();
        session.Play("click AddCoin", "click Shop", "click ChangeToHelmetShop");
        session.Buy("Spear Guard");

        Assert.Equal("[equipped] Spear Guard: Turns enemy spears", session.Rows()[0]);
        Assert.Contains("helmet Spear Guard (BlockSpear)", session.Line("Player at"));
        Assert.Equal((int)HatType.BlockSpear, PlayerPrefs.GetInt("HELMET"));
        // Wearing a typed helmet enables the collider on the player's helmet sprite.
        Assert.True(GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>().helmetSprite.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void BoughtBoosterIsSavedAndPutAtTheShieldPoint()
    {
        var session = Launch.First();
        session.Play("click AddCoin", "click Shop", "click ChangeToBoosterShop");
        session.Buy("Red Sphere");

        // Red Sphere costs 3000 coins, from 500000 to 497000. Its booster row index 1 is also its
        // saved "Current Booster" value.
        Assert.Equal("Coins: 497000", session.Line("Coins:"));
        Assert.Equal("[equipped] Red Sphere: A sphere that sends shots back", session.Rows()[1]);
        Assert.Contains("booster RedSpere", session.Line("Player at"));
        Assert.Equal(1, PlayerPrefs.GetInt("Current Booster"));
    }

    [Fact]
    public void VideoItemWithTooFewViewsPlaysARewardedVideoForOneView()
    {
        var session = Launch.First();
        session.Play("click Shop");
        string log = session.Buy("Double Spear");

        // With too few views, Buy plays one rewarded video, counts it in the row and under "Watch
        // Video", and leaves the Wooden Spear equipped.
        Assert.Contains("Ads: rewarded video watched", log);
        Assert.Equal("[Buy 6: 1 / 3 Video] Double Spear: Two spears every fourth throw", session.Rows()[6]);
        Assert.Equal(1, PlayerPrefs.GetInt("Watch Video"));
        Assert.Contains("spear Wooden Spear", session.Line("Player at"));
    }

    [Fact]
    public void CoinPackIsRefusedByTheStoreUnlessPaid()
    {
        var session = Launch.First();
        // While IAPButton.answersPaid is false, the store refuses the coins_5000 pack at index 2,
        // logs the failure and leaves coins at 0.
        string log = session.Play("click Shop", "click ChangeToMoreCoins", "click PurchaseProduct 2");
        Assert.Contains("Store: coins_5000 not paid", log);
        Assert.Contains("Mua that bai", log);
        Assert.Equal("Coins: 0", session.Line("Coins:"));

        // answersPaid is static, so finally sets it back even if the click throws; otherwise a
        // paying store would carry into later tests.
        IAPButton.answersPaid = true;
        try
        {
            log = session.Play("click PurchaseProduct 2");
        }
        finally
        {
            IAPButton.answersPaid = false;
        }
        Assert.Contains("Mua thanh cong", log);
        // The paid pack adds its 5000 coins both on screen and in "Player Coin".
        Assert.Equal("Coins: 5000", session.Line("Coins:"));
        Assert.Equal(5000, PlayerPrefs.GetInt("Player Coin"));
    }
}
