using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules under the enemies' attacks: the roll's bands, the interval, ice, the player's
/// helmets and the pool their shots come from.
/// </summary>
public class EnemyRulesTests
{
    static object Field(object ai, string name)
    {
        return ai.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(ai);
    }

    /// <summary>
    /// The roll of 1 to 99 against the running total of Percent: head, body, leg, else a miss
    /// between minX and maxX at the player's feet; the swordsman has no miss and skips the attack.
    /// </summary>
    [Theory]
    [InlineData(EnemyPrefabType.bow, 0, "Head")]
    [InlineData(EnemyPrefabType.bow, 1, "Body")]
    [InlineData(EnemyPrefabType.bow, 2, "Leg")]
    [InlineData(EnemyPrefabType.bow, 3, "miss")]
    [InlineData(EnemyPrefabType.sword, 3, "none")]
    public void TheRollPicksHeadBodyLegOrAMissByTheRunningTotal(EnemyPrefabType kind, int below, string aimed)
    {
        Launch.First();
        var ai = Launch.Spawn(kind, 2, 0).GetComponent<Enemy>().ai;
        Random.InitState(7);
        int roll = Random.Range(1, 100);
        // Each band ends one below the one before, so the roll falls in the band of its index.
        ai.GetType().GetField("Percent").SetValue(ai, new float[] { roll - below, 1, 1 });
        Random.InitState(7);
        ai.GetType().GetMethod("Attack").Invoke(ai, null);

        var target = (Vector3)Field(ai, "target");
        switch (aimed)
        {
            case "miss":
                Assert.InRange(target.x, -16f, -11f);
                Assert.Equal(-4f, target.y);
                break;
            case "none":
                Assert.Equal(Vector3.zero, target);
                Assert.Null(ai.GetComponent<Animator>().lastTrigger);
                break;
            default:
                Assert.Equal(PlayerController.instance.gameObject.Part(aimed), target);
                break;
        }
    }

    [Fact]
    public void EachAttackComesSoonerByAThirdOfASecondDownToThreeSeconds()
    {
        var session = Launch.First();
        var ai = Launch.Spawn(EnemyPrefabType.spear, 2, 0).GetComponent<Enemy>().ai;
        Player.ins.gameObject.SetActive(false);
        var intervals = new System.Collections.Generic.List<float>();
        for (int frame = 0; frame < 900; frame++)
        {
            World.RunFrame();
            float interval = (float)Field(ai, "timeToAttack");
            if (intervals.Count == 0 || intervals.Last() != interval)
            {
                intervals.Add(interval);
            }
        }
        Assert.Equal(new[] { 3.7f, 3.4f, 3.1f, 3f }, intervals.Select(i => (float)System.Math.Round(i, 2)));
    }

    /// <summary>
    /// Ice doubles each kind's timers and halves its pace for five seconds; then SetNormal gives
    /// back what SetSlow took.
    /// </summary>
    [Theory]
    [InlineData(EnemyPrefabType.bow)]
    [InlineData(EnemyPrefabType.spear)]
    [InlineData(EnemyPrefabType.staff)]
    [InlineData(EnemyPrefabType.sword)]
    public void IceSlowsAnEnemyForFiveSecondsAndThenGivesItsTimersBack(EnemyPrefabType kind)
    {
        var session = Launch.First();
        var enemy = Launch.Spawn(kind, 8, 0).GetComponent<Enemy>();
        session.Play("wait 0.1");
        float interval = (float)Field(enemy.ai, "timeToAttack");
        EffectFactory.instance.GetObjectInPos(EffectPrefabType.IceEXP, enemy.transform.position);

        string shown = session.Play("wait 0.1", "show");
        Assert.Contains("iced", shown);
        Assert.Equal(2 * interval, (float)Field(enemy.ai, "timeToAttack"), 3);
        Assert.Equal(2, (int)Field(enemy.ai, "slow_Speed"));
        session.Play("wait 5");
        Assert.False(enemy.ice.activeSelf);
        Assert.Equal(interval, (float)Field(enemy.ai, "timeToAttack"), 3);
        Assert.Equal(1, (int)Field(enemy.ai, "slow_Speed"));
    }

    /// <summary>
    /// A shot at the head meets the helmet first: an Arrow Guard turns arrows back, a Spear Guard
    /// sends enemy spears over, any other worn helmet takes the hit, and a headband lets it through.
    /// </summary>
    [Theory]
    [InlineData(3, WeaponType.Arrow, "turned", 1)]
    [InlineData(2, WeaponType.Arrow, "in Player's Helmet", 1)]
    [InlineData(2, WeaponType.EnemySpear, "turned", 1)]
    [InlineData(3, WeaponType.EnemySpear, "in Player's Helmet", 1)]
    [InlineData(3, WeaponType.Knife, "in Player's Helmet", 1)]
    [InlineData(1, WeaponType.Arrow, "in Player's Head", 0)]
    public void EachHelmetAnswersArrowsSpearsAndKnivesByItsType(int helmet, WeaponType shot, string end, int head)
    {
        var session = Launch.Wearing(0, helmet);
        var weapon = ScriptableObject.CreateInstance<Weapon>();
        weapon.type = shot;
        Vector3 aim = Player.ins.gameObject.Part("Head");
        if (shot == WeaponType.Knife)
        {
            weapon.StraightShoot(new Vector2(-1, aim.y), aim);
        }
        else
        {
            weapon.TargetShoot(new Vector2(2, 0), aim, 145, Physics2D.gravity.y);
        }
        string shown = session.Play("wait 2", "show");

        Assert.Equal(head, Player.ins.aboveHealth);
        Assert.Contains(end == "turned" ? "Player at (-13.0, -4.0): head 1, body 2, input on" : end, shown);
        Assert.Equal(end == "turned", !shown.Contains(" in Player"));
    }

    /// <summary>
    /// The blue sphere at the shield point stops three arrows and breaks; a fireball bursts into its
    /// small explosion on what it meets.
    /// </summary>
    [Fact]
    public void ABoosterSphereStopsThreeShotsAndAFireballBursts()
    {
        var session = Launch.With("Current Booster", 0);
        var sphere = Player.ins.GetComponentsInChildren<BlueSpere>().Single();
        var weapon = ScriptableObject.CreateInstance<Weapon>();
        weapon.type = WeaponType.Arrow;
        for (int shot = 0; shot < 3; shot++)
        {
            Assert.True(sphere.gameObject.activeSelf);
            weapon.TargetShoot(new Vector2(2, 0), Player.ins.gameObject.Part("Head"), 145, Physics2D.gravity.y);
            session.Play("wait 2");
        }
        Assert.False(sphere.gameObject.activeSelf);
        Assert.Equal((1, 2), (Player.ins.aboveHealth, Player.ins.belowHealth));

        weapon.type = WeaponType.FireBall;
        weapon.TargetShoot(new Vector2(2, 0), Player.ins.gameObject.Part("Head"), 145, Physics2D.gravity.y);
        string shown = session.Play("wait 1.6", "show");
        Assert.Contains("effects: SmallEXp at (-12.", shown);
        Assert.DoesNotContain("FireBall", shown);
    }

    /// <summary>
    /// A knife that stuck lost its body; back from the pool it gets a new one and still flies
    /// straight.
    /// </summary>
    [Fact]
    public void APooledKnifeFliesStraightAgain()
    {
        var session = Launch.First();
        var weapon = ScriptableObject.CreateInstance<Weapon>();
        weapon.type = WeaponType.Knife;
        session.Play("click PlayerOne");
        weapon.StraightShoot(new Vector2(-1, -3.6f), new Vector2(-13, -3.6f));
        session.Play("wait 0.8", "click OnPause", "click Replay");
        var knife = WeaponFactory.instance.poolers[WeaponType.Knife].Single().GetComponent<KnifeBullet>();
        Assert.True(knife.r2 == null);

        weapon.StraightShoot(new Vector2(-1, -3.6f), new Vector2(-13, -3.6f));
        Assert.Same(knife, Object.FindObjectsOfType<KnifeBullet>().Single());
        session.Play("wait 0.3");
        Assert.Equal(-3.6f, knife.transform.position.y, 2);
    }

    /// <summary>
    /// A projectile that ends goes back to the pool; taken out again in that same frame, it keeps
    /// its new flight.
    /// </summary>
    [Fact]
    public void AnArrowShotAgainInTheFrameItEndedKeepsFlying()
    {
        var session = Launch.First();
        var weapon = ScriptableObject.CreateInstance<Weapon>();
        weapon.type = WeaponType.Arrow;
        session.Play("click PlayerOne");
        weapon.StraightShoot(new Vector2(-1, 6), new Vector2(-13, 6));
        var arrow = WeaponFactory.instance.poolers[WeaponType.Arrow].Single();
        arrow.SetActive(false);
        weapon.StraightShoot(new Vector2(-1, 6), new Vector2(-13, 6));
        session.Play("wait 0.1");

        Assert.True(arrow.activeSelf);
        Assert.Equal(-3f, arrow.transform.position.x, 1);
    }
}
