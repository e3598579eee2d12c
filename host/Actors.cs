// The actors of a run, built as their prefabs would be: the walls around the view, the projectiles
// of WeaponFactory, the effects of EffectFactory and the four enemies of EnemyFactory, each with
// the parts, armour and settings its scripts read. Enemies face the player on the left.
using System.Collections.Generic;
using UnityEngine;

public partial class Scene
{
    GameObject bodyParts;

    /// <summary>
    /// Trigger walls just outside the view, clear of every spawn point and teleport: what reaches
    /// them leaves play.
    /// </summary>
    void BuildWalls()
    {
        Wall("LeftWall", new Vector2(-20, 0), new Vector2(2, 40));
        Wall("RightWall", new Vector2(23, 0), new Vector2(2, 40));
        Wall("TopWall", new Vector2(0, 14), new Vector2(60, 2));
        Wall("BottomWall", new Vector2(0, -14), new Vector2(60, 2));
    }

    void Wall(string name, Vector2 position, Vector2 size)
    {
        var go = Make(name, root.transform);
        go.tag = "Wall";
        go.transform.position = position;
        Box(go, size, Vector2.zero);
    }

    /// <summary>
    /// The pieces a body breaks into when an explosion kills it.
    /// </summary>
    void BuildBodyParts()
    {
        var go = Make("BodyParts", prefabs);
        var part = go.AddComponent<BodyPart>();
        part.sr = go.AddComponent<SpriteRenderer>();
        part.r2 = go.AddComponent<Rigidbody2D>();
        part.bodys = new[] { Sprite.Create("HeadPart"), Sprite.Create("ArmPart"), Sprite.Create("LegPart") };
        bodyParts = go;
    }

    /// <summary>
    /// The projectiles, on the Weapon layer, which the project's collision settings keep from
    /// hitting one another, as a spear stuck in a shield is not hit by the next. Each hits with the
    /// part behind its tip, which leads it in flight.
    /// </summary>
    List<WeaponPool> Projectiles()
    {
        int layer = LayerMask.NameToLayer("Weapon");
        Physics2D.IgnoreLayerCollision(layer, layer);
        var pools = new List<WeaponPool>();
        // The players' spears: two sprites whose layers SetLayerMask sets; the tip goes under the
        // first, as children after these two are dropped when the spear returns to the pool.
        foreach (Bullet spear in new Bullet[]
        {
            Projectile<PlayerBullet>(pools, WeaponType.PlayerSpear, new Vector2(0.6f, 0.2f), new Vector2(1f, 0f), 1f),
            Projectile<PlayerBullet_2P>(pools, WeaponType.PlayerSpear2P, new Vector2(0.6f, 0.2f), new Vector2(1f, 0f), 1f)
        })
        {
            var spear1 = Make("Spear1", spear.transform).AddComponent<SpriteRenderer>();
            Set(spear, "spear1", spear1);
            Set(spear, "spear2", Make("Spear2", spear.transform).AddComponent<SpriteRenderer>());
            spear.effectPoint.SetParent(spear1.transform, true);
        }
        Projectile<ArrowBullet>(pools, WeaponType.Arrow, new Vector2(0.5f, 0.15f), new Vector2(0.6f, 0f), 1f);
        Projectile<EnemySpearBullet>(pools, WeaponType.EnemySpear, new Vector2(0.6f, 0.2f), new Vector2(1f, 0f), 1f);
        Projectile<FireBallBullet>(pools, WeaponType.FireBall, new Vector2(0.6f, 0.6f), new Vector2(-0.3f, 0f), 1f);
        Projectile<KnifeBullet>(pools, WeaponType.Knife, new Vector2(0.2f, 0.5f), new Vector2(0f, 0.4f), 0f);
        return pools;
    }

    T Projectile<T>(List<WeaponPool> pools, WeaponType type, Vector2 size, Vector2 tip, float gravityScale) where T : Bullet
    {
        var go = Make(type.ToString(), prefabs);
        go.layer = LayerMask.NameToLayer("Weapon");
        var body = go.AddComponent<Rigidbody2D>();
        body.gravityScale = gravityScale;
        Box(go, size, tip - tip.normalized * (tip.x != 0 ? size.x : size.y) / 2);
        var bullet = go.AddComponent<T>();
        bullet.r2 = body;
        bullet.sr = go.AddComponent<SpriteRenderer>();
        bullet.sr.sprite = Sprite.Create(type.ToString());
        bullet.effectPoint = Make("Tip", go.transform).transform;
        bullet.effectPoint.localPosition = tip;
        pools.Add(new WeaponPool { type = type, prefab = go });
        return bullet;
    }

    static Weapon Asset(WeaponType type)
    {
        var weapon = ScriptableObject.CreateInstance<Weapon>();
        weapon.type = type;
        return weapon;
    }

    /// <summary>
    /// Each effect plays its particles and hides itself; the blasts are tagged triggers that reach
    /// the enemies around them. The heart is a pickup of the two-player game.
    /// </summary>
    List<EffectPool> Effects()
    {
        var pools = new List<EffectPool>();
        foreach (EffectPrefabType type in System.Enum.GetValues(typeof(EffectPrefabType)))
        {
            var go = Make(type.ToString(), prefabs);
            go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(type.ToString());
            if (type == EffectPrefabType.Heart)
            {
                // Saved inactive: an Item destroys itself when disabled, and the factory disables
                // what it makes before handing it out.
                go.tag = "Heart";
                go.AddComponent<Item>();
                go.AddComponent<CircleCollider2D>().isTrigger = true;
                go.SetActive(false);
            }
            else
            {
                go.AddComponent<ParticleSystem>();
                go.AddComponent<DestroyEffect>().time = 0.5f;
            }
            string tag = type == EffectPrefabType.BoomEXP ? "Explosion" : type == EffectPrefabType.IceEXP ? "IceExp" : type == EffectPrefabType.ThunderExp ? "ThunderExp" : null;
            if (tag != null)
            {
                go.tag = tag;
                var blast = go.AddComponent<CircleCollider2D>();
                blast.isTrigger = true;
                blast.radius = 3f;
            }
            pools.Add(new EffectPool { type = type, prefab = go });
        }
        return pools;
    }

    List<EnemyPool> Enemies()
    {
        return new List<EnemyPool>
        {
            new EnemyPool { type = EnemyPrefabType.spear, prefab = Spearman() },
            new EnemyPool { type = EnemyPrefabType.bow, prefab = Archer() },
            new EnemyPool { type = EnemyPrefabType.staff, prefab = Mage() },
            new EnemyPool { type = EnemyPrefabType.sword, prefab = Swordsman() }
        };
    }

    /// <summary>
    /// An archer with an apple on its head, a wood and a metal shield, and a bow.
    /// </summary>
    GameObject Archer()
    {
        var ai = EnemyPrefab<ArrowAI>("Archer", "ArrowEnemy", WeaponType.Arrow, new float[] { 20, 30, 20 }, out var above, out _);
        ai.Speed = 2f;
        ai.offset = new Vector2(3, 2);
        Set(ai, "bodyAbove", above);
        ai.weapon = Picture2D(above, "Bow");
        var apple = Make("Apple", prefabs);
        apple.tag = "Apple";
        apple.AddComponent<SpriteRenderer>().sprite = Sprite.Create("Apple");
        apple.AddComponent<CircleCollider2D>().isTrigger = true;
        ai.apple = apple;
        var applePoint = Make("ApplePoint", above).transform;
        applePoint.localPosition = new Vector3(0, 2.4f);
        Set(ai, "applePoint", applePoint);
        ai.shield1 = WoodShield(ai.transform, "ArrowEnemy");
        ai.shield2 = Armour<MetalShield>(ai.transform, "MetalShield", "ArrowEnemy", new Vector2(0.3f, 2.2f));
        ai.shield2.GetComponent<MetalShield>().shielName = Armor.MetalShield;
        return ai.gameObject;
    }

    /// <summary>
    /// A spearman with a helmet or a gold helmet.
    /// </summary>
    GameObject Spearman()
    {
        var ai = EnemyPrefab<SpearAI>("Spearman", "SpearEnemy", WeaponType.EnemySpear, new float[] { 20, 30, 20 }, out var above, out var head);
        ai.Speed = 2f;
        ai.offset = new Vector2(3, 2);
        Set(ai, "bodyAbove", above);
        ai.weapon = Picture2D(above, "Spear");
        ai.hat1 = Hat(head, "Helmet", "SpearEnemy", Armor.NormalHelmet, 1);
        ai.hat2 = Hat(head, "GoldHelmet", "SpearEnemy", Armor.CoinHelmet, 1);
        return ai.gameObject;
    }

    /// <summary>
    /// A mage with four staffs (plain, teleport, shield, two fireballs) and an energy sphere.
    /// </summary>
    GameObject Mage()
    {
        var ai = EnemyPrefab<MageAI>("Mage", "StaffEnemy", WeaponType.FireBall, new float[] { 15, 30, 25 }, out var above, out _);
        ai.offset = new Vector2(3, 2);
        ai.staffs = new List<GameObject>();
        foreach (string staff in new[] { "Staff", "TeleportStaff", "ShieldStaff", "TwoBallStaff" })
        {
            ai.staffs.Add(Picture2D(above, staff));
            ai.staffs[ai.staffs.Count - 1].SetActive(false);
        }
        ai.shield = EnemySphere<BlueSpere>(ai.transform, "EnergySphere", "StaffEnemy", Armor.EnergyShield);
        ai.teleportAnim = Make("Teleport", prefabs);
        ai.teleportAnim.AddComponent<SpriteRenderer>().sprite = Sprite.Create("Teleport");
        ai.blindTime = 3f;
        return ai.gameObject;
    }

    /// <summary>
    /// A swordsman whose first armour is a helmet and a wood shield, its second a stronger helmet
    /// and a reflecting sphere.
    /// </summary>
    GameObject Swordsman()
    {
        var ai = EnemyPrefab<SwordAI>("Swordsman", "SwordEnemy", WeaponType.Knife, new float[] { 20, 40, 30 }, out var above, out var head);
        ai.Speed = 3f;
        ai.weapon = Picture2D(above, "Knife");
        ai.hat1 = Hat(head, "Helmet", "SwordEnemy", Armor.NormalHelmet, 1);
        ai.hat2 = Hat(head, "IronHelmet", "SwordEnemy", Armor.NormalHelmet, 2);
        ai.shield1 = WoodShield(ai.transform, "SwordEnemy");
        ai.shield2 = EnemySphere<RedSpere>(ai.transform, "ReflectSphere", "SwordEnemy", Armor.ReflativeShield);
        return ai.gameObject;
    }

    /// <summary>
    /// What the four kinds share: the Enemy with its ice; a leg hit that counts as a body hit for
    /// a spear that adds damage; and the AI's aim: its projectile, the stand-in's gravity and the
    /// odds of head, body and leg.
    /// </summary>
    T EnemyPrefab<T>(string name, string tag, WeaponType shot, float[] percent, out Transform above, out Transform head) where T : MonoBehaviour
    {
        var enemy = Fighter<Enemy>(name, tag, 0.3f, out var dead, out var parts);
        var ai = enemy.gameObject.AddComponent<T>();
        enemy.ai = ai;
        enemy.deadController = dead;
        enemy.exp = bodyParts;
        enemy.ice = Picture2D(enemy.transform, "Ice");
        enemy.ice.SetActive(false);
        parts[2].tag = "BodyLeg";
        head = parts[0].transform;
        above = head.parent;
        var shootPoint = Make("ShootPoint", above).transform;
        shootPoint.localPosition = new Vector3(-1.6f, 2.2f);
        Set(ai, "shootPoint", shootPoint);
        Set(ai, "e_Weapon", Asset(shot));
        Set(ai, "gravity", Physics2D.gravity.y);
        Set(ai, "Percent", percent);
        return ai;
    }

    /// <summary>
    /// What the player and the enemies share: a kinematic body, health 1 above and 2 below with a
    /// health bar, an attack clip that shoots, then ends, the ragdoll, and head (under the upper
    /// body), body and leg on their layers.
    /// </summary>
    T Fighter<T>(string name, string tag, float shoot, out DeadController dead, out Collider2D[] parts) where T : Entity
    {
        var go = Make(name, prefabs);
        go.tag = tag;
        var rigid = go.AddComponent<Rigidbody2D>();
        rigid.isKinematic = true;
        var entity = go.AddComponent<T>();
        var anim = go.AddComponent<Animator>();
        anim.AddEvent("Attack", shoot, "ShootWeapon");
        anim.AddEvent("Attack", shoot + 0.2f, "OnEndAnimation");
        dead = go.AddComponent<DeadController>();
        entity.SetHealth(1, 2);
        entity.thanh = Make("HealthBar", go.transform);
        entity.timeDestroyThanh = 1f;
        var above = Make("AboveBody", go.transform).transform;
        parts = new Collider2D[]
        {
            Part(above, "Head", "Head", new Vector2(0, 1.5f), new Vector2(0.8f, 0.8f)),
            Part(go.transform, "Body", "Body", new Vector2(0, 0.4f), new Vector2(0.8f, 1.2f)),
            Part(go.transform, "Leg", "Leg", new Vector2(0, -0.7f), new Vector2(0.8f, 1f))
        };
        dead.r2 = rigid;
        dead.rbs = new List<Rigidbody2D> { rigid };
        dead.cols = new List<Collider2D>(parts);
        return entity;
    }

    /// <summary>
    /// A helmet over the whole head, on its own kinematic body, so that it can fall off when
    /// broken; hidden until the wave gives it.
    /// </summary>
    GameObject Hat(Transform head, string name, string tag, Armor armor, int health)
    {
        var hat = Armour<HatInfor>(head, name, tag, new Vector2(1.2f, 1.1f));
        hat.GetComponent<BoxCollider2D>().offset = new Vector2(0, 0.15f);
        var info = hat.GetComponent<HatInfor>();
        info.hatName = armor;
        info.maxHealth = health;
        info.r2 = hat.AddComponent<Rigidbody2D>();
        info.r2.isKinematic = true;
        return hat;
    }

    /// <summary>
    /// A booster-like sphere around an enemy, tagged with its kind; hidden until the wave gives it.
    /// </summary>
    GameObject EnemySphere<T>(Transform enemy, string name, string tag, Armor armor) where T : MonoBehaviour
    {
        var sphere = Sphere<T>(name, armor);
        sphere.tag = tag;
        sphere.transform.SetParent(enemy, false);
        sphere.transform.localPosition = new Vector3(0, 0.5f);
        sphere.SetActive(false);
        return sphere;
    }

    GameObject WoodShield(Transform enemy, string tag)
    {
        var go = Armour<WoodShield>(enemy, "WoodShield", tag, new Vector2(0.3f, 2.2f));
        var shield = go.GetComponent<WoodShield>();
        shield.shielName = Armor.WoodShield;
        shield.maxHealth = 3;
        shield.curSprite = go.GetComponent<SpriteRenderer>();
        shield.listSprite = new List<Sprite> { Sprite.Create("WoodShield"), Sprite.Create("WoodShield 2"), Sprite.Create("WoodShield 3") };
        return go;
    }

    /// <summary>
    /// A piece of armour on the Armor layer, tagged with its wearer's kind; shields stand in front
    /// of the body.
    /// </summary>
    GameObject Armour<T>(Transform parent, string name, string tag, Vector2 size) where T : MonoBehaviour
    {
        var go = Make(name, parent);
        go.tag = tag;
        go.layer = LayerMask.NameToLayer("Armor");
        if (typeof(T) != typeof(HatInfor))
        {
            go.transform.localPosition = new Vector3(-1f, 0.4f);
        }
        go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(name);
        Box(go, size, Vector2.zero);
        go.AddComponent<T>();
        go.SetActive(false);
        return go;
    }

    static GameObject Picture2D(Transform parent, string name)
    {
        var go = Make(name, parent);
        go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(name);
        return go;
    }
}
