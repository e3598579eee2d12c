/*
 * Drives a launched game through the shop's tabs and checks how items are bought and equipped,
 * using the rows the shop lists, the saved PlayerPrefs values and the player's shown line. Each
 * test starts its own session from Launch, either fresh or with one saved value preset. It then
 * clicks to a tab and buys by item name.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The shop's rules that its tabs and the buying of spears, helmets and boosters rest on.
/// </summary>
public class ShopRulesTests
{
    [Fact]
    public void RowsGoEquippedThenUnlockedThenLockedAndEquippingAnUnlockedItemIsFree()
    {
        var session = Launch.First();
        session.Play("click AddCoin", "click Shop");
        session.Buy("Heavy Spear");
        session.Buy("Helmet Breaker");
        // Rows list the equipped item first, then the unlocked ones, then locked ones with their
        // price. Helmet Breaker, bought last, is the equipped one.
        Assert.Equal("[equipped] Helmet Breaker: Goes through helmets", session.Rows()[0]);
        Assert.Equal("[Buy 1: Equip] Wooden Spear: A plain spear", session.Rows()[1]);
        Assert.Equal("[Buy 2: Equip] Heavy Spear: Deals extra damage", session.Rows()[2]);
        Assert.Equal("[Buy 3: 5 Apple] Shield Breaker: Goes through shields", session.Rows()[3]);

        // Buying an unlocked item again only equips it, and the item equipped before drops back
        // among the unlocked rows.
        session.Buy("Heavy Spear");
        Assert.Equal("[equipped] Heavy Spear: Deals extra damage", session.Rows()[0]);
        Assert.Equal("[Buy 2: Equip] Helmet Breaker: Goes through helmets", session.Rows()[2]);
        // Heavy Spear costs 1000 coins, per the theory data below. Its second Buy takes nothing,
        // so the count reflects only the two purchases.
        Assert.Equal("Coins: 496000", session.Line("Coins:"));
        // The equipped spear also reaches the player, shown with its kind in brackets.
        Assert.Contains("spear Heavy Spear (AddDamageSpear)", session.Line("Player at"));
    }

    /// <summary>
    /// One below the cost changes nothing (a video item plays a video for one view instead); the
    /// cost itself buys and equips, taking it unless it is a best score to reach. The menu's tests
    /// have the coin items bought and the spear's video played.
    /// </summary>
    [Theory]
    [InlineData("ChangeToSpearShop", "Heavy Spear", "Player Coin", 1000, 0, true, false)]
    [InlineData("ChangeToSpearShop", "Shield Breaker", "Current Apple", 5, 0, true, true)]
    [InlineData("ChangeToSpearShop", "Armour Breaker", "Head Shot", 10, 0, true, true)]
    [InlineData("ChangeToSpearShop", "Healing Spear", "Best Score", 20, 20, true, true)]
    [InlineData("ChangeToSpearShop", "Double Spear", "Watch Video", 3, 0, false, true)]
    [InlineData("ChangeToHelmetShop", "Headband", "Player Coin", 500, 0, true, false)]
    [InlineData("ChangeToHelmetShop", "Arrow Guard", "Current Apple", 10, 0, true, true)]
    [InlineData("ChangeToHelmetShop", "Iron Helmet", "Head Shot", 15, 0, true, true)]
    [InlineData("ChangeToHelmetShop", "Lucky Cap", "Best Score", 15, 15, true, true)]
    [InlineData("ChangeToHelmetShop", "Golden Crown", "Watch Video", 5, 0, true, true)]
    public void EachCostTypeBuysWithEnoughAndNotWithTooLittle(string tab, string item, string key, int cost, int left, bool tooLittle, bool enough)
    {
        // Each case runs the too-little half, the enough half or both, each in a fresh session
        // preset to that amount.
        if (tooLittle)
        {
            var session = Launch.With(key, cost - 1);
            session.Play("click Shop", "click " + tab);
            session.Buy(item);
            bool video = key == "Watch Video";
            // A short video count still gains one view, e.g. Golden Crown preset to 4 ends at 5.
            // Other keys keep cost - 1 untouched.
            Assert.Equal(video ? cost : cost - 1, PlayerPrefs.GetInt(key));
            // Row 0 holds the equipped item, so the item's absence there means it was not bought.
            Assert.DoesNotContain("] " + item + ":", session.Rows()[0]);
        }
        if (enough)
        {
            var session = Launch.With(key, cost);
            session.Play("click Shop", "click " + tab);
            session.Buy(item);
            Assert.StartsWith("[equipped] " + item + ":", session.Rows()[0]);
            // left is 0 for spent keys. Best Score keeps its value, e.g. Healing Spear preset to
            // 20 still reads 20.
            Assert.Equal(left, PlayerPrefs.GetInt(key));
        }
    }

    [Fact]
    public void BoosterIsPaidInCoinsAndOnlyTheEquippedSphereStaysAtTheShieldPoint()
    {
        // 1499 is one coin short of the Blue Sphere's 1500.
        var session = Launch.With("Player Coin", 1499);
        session.Play("click Shop", "click ChangeToBoosterShop");
        session.Buy("Blue Sphere");
        Assert.Equal("[Buy 1: 1500 Coin] Blue Sphere: A sphere that takes hits for you", session.Rows()[0]);
        Assert.Contains("booster none", session.Line("Player at"));

        // 4500 covers the three buys below, which leave exactly 0 coins by the check after them.
        session = Launch.With("Player Coin", 4500);
        session.Play("click Shop", "click ChangeToBoosterShop");
        session.Buy("Blue Sphere");
        session.Buy("Red Sphere");
        Assert.Equal("[Buy 1: Equip] Blue Sphere: A sphere that takes hits for you", session.Rows()[0]);
        // Buying Red Sphere moves the equip to it, while Blue Sphere stays unlocked.
        Assert.Contains("booster RedSpere", session.Line("Player at"));

        session.Buy("Blue Sphere");
        Assert.Equal("Coins: 0", session.Line("Coins:"));
        Assert.Equal("[equipped] Blue Sphere: A sphere that takes hits for you", session.Rows()[0]);
        Transform shieldPoint = GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>().shieldPoint;
        // One child at the shield point shows only the sphere equipped last is kept there.
        Assert.Equal(1, shieldPoint.childCount);
        Assert.Equal(0, PlayerPrefs.GetInt("Current Booster"));
    }
}
