using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that a thrown spear's hits rest on: each spear type against an enemy and against
/// armour, the coins, a blast, the knock-back of a kill and the damage by part. Enemies are built
/// by EnemyFactory and stand still within reach of the player in the scene.
/// </summary>
public class HitRulesTests
{
    [Theory]
    [InlineData(0, EnemyPrefabType.bow, "head 1, body 1")]
    [InlineData(1, EnemyPrefabType.bow, "head 0, body 2, dead")]
    [InlineData(7, EnemyPrefabType.staff, "head 1, body 1; Staff")]
    [InlineData(8, EnemyPrefabType.sword, "head 0, body 2, dead")]
    [InlineData(8, EnemyPrefabType.bow, "head 1, body 1")]
    public void ALegHitTakesALegPointUnlessTheSpearAddsDamageOrKillsThatKindInOneHit(int spear, EnemyPrefabType kind, string health)
    {
        var session = Launch.Wearing(spear, 0);
        var enemy = Launch.Spawn(kind, -2, 0);
        session.Play(Launch.Throw(enemy.Part("Leg")), "wait 0.8");

        Assert.EndsWith(": " + health, session.Line(enemy.name.Replace("(Clone)", "") + " at"));
    }

    /// <summary>
    /// A throw at the armour: what is left of the wearer and its armour, and where the spear is.
    /// </summary>
    [Theory]
    [InlineData(0, "Helmet", "head 1, body 2", "in Helmet")]
    [InlineData(0, "GoldHelmet", "head 0, body 2, dead; GoldHelmet", "in Spearman's Head")]
    [InlineData(0, "EnergySphere", "head 1, body 2; EnergySphere, ShieldStaff", null)]
    [InlineData(2, "Helmet", "head 0, body 2, dead; Helmet", "in Spearman's Head")]
    [InlineData(3, "WoodShield", "head 0, body 2, dead; WoodShield", "in Archer's Body")]
    [InlineData(3, "Helmet", "head 1, body 2", "in Helmet")]
    [InlineData(4, "WoodShield", "head 0, body 2, dead; WoodShield", "in Archer's Body")]
    [InlineData(7, "WoodShield", "head 0, body 2, dead; WoodShield", "in Archer's Body")]
    [InlineData(8, "WoodShield", "head 1, body 2; WoodShield 2", "in Archer's WoodShield")]
    [InlineData(9, "WoodShield", "head 1, body 2; WoodShield 2, iced", "in Archer's WoodShield")]
    [InlineData(10, "WoodShield", "head 1, body 2; WoodShield 3", "in Archer's WoodShield")]
    public void EachSpearTypeMeetsArmourAsItsBranchSays(int spear, string armour, string wearer, string stuck)
    {
        var session = Launch.Wearing(spear, 0);
        var enemy = Armoured(armour);
        session.Play("wait 0.1");
        string shown = session.Play(Launch.Throw(Center(enemy, armour)), "wait 0.8", "show");

        Assert.EndsWith(": " + wearer, session.Line(enemy.name.Replace("(Clone)", "") + " at"));
        if (stuck == null)
        {
            Assert.DoesNotContain("PlayerSpear", shown);
        }
        else
        {
            Assert.Contains(stuck, shown.Split('\n').Single(l => l.StartsWith("PlayerSpear")));
        }
    }

    /// <summary>
    /// A metal shield stops the spear, or sends it back for a spear that goes through helmets.
    /// </summary>
    [Theory]
    [InlineData(0, false)]
    [InlineData(2, true)]
    public void MetalStopsTheSpearOrSendsItBack(int spear, bool back)
    {
        var session = Launch.Wearing(spear, 0);
        var enemy = Armoured("MetalShield");
        session.Play("wait 0.1", Launch.Throw(Center(enemy, "MetalShield")), "wait 0.5");

        var thrown = Object.FindObjectsOfType<PlayerBullet>().Single();
        Assert.Equal(back, thrown.r2.velocity.x < 0);
        if (!back)
        {
            Assert.Equal(0f, thrown.r2.velocity.x);
        }
        Assert.EndsWith("head 1, body 2; MetalShield", session.Line("Archer at"));
    }

    [Fact]
    public void TheHealingSpearHealsTheWoundedPlayerAfterTwoKills()
    {
        var session = Launch.Wearing(5, 0);
        Player.ins.belowHealth = 1;
        var first = Launch.Spawn(EnemyPrefabType.bow, -2, 0);
        var second = Launch.Spawn(EnemyPrefabType.bow, -2, 5);
        session.Play(Launch.Throw(first.Part("Body")), "wait 0.8");
        Assert.Equal(1, Player.ins.belowHealth);

        session.Play(Launch.Throw(second.Part("Body")), "wait 0.8");
        Assert.True(second.GetComponent<Enemy>().isDeath);
        Assert.Contains("Player at (-13.0, -4.0): head 1, body 2", session.Line("Player at"));
    }

    [Fact]
    public void TheDoubleSpearThrowsTwoOnTheFifthThrow()
    {
        var session = Launch.Wearing(6, 0);
        for (int shot = 1; shot <= 5; shot++)
        {
            session.Play("drag -5 0 -6 3", "wait 0.3");
            Assert.Equal(shot == 5 ? 2 : 1, Object.FindObjectsOfType<PlayerBullet>().Length);
            session.Play("wait 0.5");
        }
    }

    /// <summary>
    /// A kill pays the hit combo and a headshot four times the head combo; a coin helmet pays its
    /// index less four more.
    /// </summary>
    [Theory]
    [InlineData(0, "Body", 1)]
    [InlineData(5, "Body", 2)]
    [InlineData(6, "Head", 6)]
    public void KillsAndHeadshotsPayTheCombosAndTheCoinHelmetMore(int helmet, string part, int coins)
    {
        var session = Launch.Wearing(0, helmet);
        var archer = Launch.Spawn(EnemyPrefabType.bow, -2, 0);
        session.Play("wait 0.1", Launch.Throw(archer.Part(part)), "wait 0.8");

        Assert.True(archer.GetComponent<Enemy>().isDeath);
        Assert.Equal(coins, PlayerPrefs.GetInt("Player Coin"));
    }

    /// <summary>
    /// A blast kills and pays for what it touches once: a body that died a moment before is not
    /// killed again.
    /// </summary>
    [Fact]
    public void ABlastOverACorpseDoesNotKillItAgain()
    {
        var session = Launch.With("Player Coin", 25);
        session.Play("click PlayerOne", "click ExpShoot");
        Object.FindObjectsOfType<EnemySpawner>()[0].StopAllCoroutines();
        Launch.Spawn(EnemyPrefabType.bow, -2, 0).GetComponent<Enemy>().TakeDamage(BodyType.Body);
        var archer = Launch.Spawn(EnemyPrefabType.bow, 0, 0);
        session.Play(Launch.Throw(archer.Part("Body")), "wait 0.8");

        Assert.Contains("== HUD\n  Score: 2\n  Coins: 1\n", session.Show());
    }

    /// <summary>
    /// An arrow or a two-player spear that kills a body, or strikes one already dead, knocks it
    /// away, be it the player or an enemy.
    /// </summary>
    [Theory]
    [InlineData(WeaponType.Arrow, false, false)]
    [InlineData(WeaponType.Arrow, false, true)]
    [InlineData(WeaponType.Arrow, true, false)]
    [InlineData(WeaponType.Arrow, true, true)]
    [InlineData(WeaponType.PlayerSpear2P, true, false)]
    [InlineData(WeaponType.PlayerSpear2P, true, true)]
    public void AKillOrAHitOnTheCorpseKnocksTheBodyAway(WeaponType shot, bool enemy, bool dead)
    {
        var session = Launch.First();
        session.Play("click PlayerOne");
        Object.FindObjectsOfType<EnemySpawner>()[0].StopAllCoroutines();
        Entity body = enemy ? Launch.Spawn(EnemyPrefabType.bow, -2, 0).GetComponent<Enemy>() : Player.ins;
        if (dead)
            body.TakeDamage(BodyType.Head);
        float x = body.transform.position.x;
        Launch.Shoot(shot, body.gameObject.Part(enemy ? "Body" : "Head") + new Vector3(3, 0), new Vector2(-1, 0));
        session.Play("wait 0.5");

        Assert.True(body.isDeath);
        Assert.InRange(System.Math.Abs(body.transform.position.x - x), 1f, 20f);
    }

    /// <summary>
    /// Head and body hits share the upper health, leg hits the lower; the enemy dies at zero.
    /// </summary>
    [Fact]
    public void DamageTakesThePartsHealthAndDeathComesAtZero()
    {
        Launch.First();
        var enemy = Launch.Spawn(EnemyPrefabType.bow, -2, 0).GetComponent<Enemy>();
        enemy.TakeDamage(BodyType.Leg);
        Assert.Equal((1, 1, false), (enemy.aboveHealth, enemy.belowHealth, enemy.isDeath));
        enemy.TakeDamage(BodyType.Leg);
        Assert.Equal((1, 0, true), (enemy.aboveHealth, enemy.belowHealth, enemy.isDeath));

        enemy = Launch.Spawn(EnemyPrefabType.bow, -2, 0).GetComponent<Enemy>();
        enemy.TakeDamage(BodyType.Body);
        Assert.Equal((0, 2, true), (enemy.aboveHealth, enemy.belowHealth, enemy.isDeath));
        enemy = Launch.Spawn(EnemyPrefabType.bow, -2, 0).GetComponent<Enemy>();
        enemy.TakeDamage(BodyType.Head);
        Assert.Equal((0, 2, true), (enemy.aboveHealth, enemy.belowHealth, enemy.isDeath));
    }

    static GameObject Armoured(string armour)
    {
        switch (armour)
        {
            case "WoodShield":
                return Launch.Spawn(EnemyPrefabType.bow, -2, 0, t => t.bow.hasShield1 = 1);
            case "MetalShield":
                return Launch.Spawn(EnemyPrefabType.bow, -2, 0, t => t.bow.hasShield2 = 1);
            case "Helmet":
                return Launch.Spawn(EnemyPrefabType.spear, -2, 0, t => t.spear.hasHelmet1Percent = 1);
            case "GoldHelmet":
                return Launch.Spawn(EnemyPrefabType.spear, -2, 0, t => t.spear.hasHelmet2Percent = 1);
            default:
                return Launch.Spawn(EnemyPrefabType.staff, -2, 0, t => t.staff.hasShieldPercent = 1);
        }
    }

    static Vector3 Center(GameObject enemy, string armour)
    {
        var piece = enemy.GetComponentsInChildren<Collider2D>().First(c => c.name == armour);
        return piece.transform.TransformPoint(piece.offset);
    }
}
