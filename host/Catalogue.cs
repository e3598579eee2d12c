// The game's catalogues in their plainest form: the spears, helmets and boosters that the shop
// sells and the player wears, and the waves of enemies (ScriptableObject assets in the engine's
// project). Each item's number is its position in its list; the art is blank sprites named after
// the item.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the shop and wave data as ScriptableObject instances in code rather than loading assets.
/// Spears and Helmets fill their lists through small factory helpers and then number each entry by
/// its list index, while Boosters takes the two sphere prefabs from its caller and numbers them by
/// hand. Turns builds seven wave assets in which every armour and extra chance is derived from one
/// value per wave. Each call makes fresh instances and fresh blank sprites, so two calls give
/// separate catalogues; Scene calls each once and hands the same instances to every reader.
/// </summary>
public static class Catalogue
{
    public static PlayerSpear Spears()
    {
        var catalogue = ScriptableObject.CreateInstance<PlayerSpear>();
        catalogue.spears = new List<Spear>
        {
            Spear("Wooden Spear", "A plain spear", CostType.Coin, 0, PlayerSpearType.None),
            Spear("Heavy Spear", "Deals extra damage", CostType.Coin, 1000, PlayerSpearType.AddDamageSpear),
            Spear("Helmet Breaker", "Goes through helmets", CostType.Coin, 3000, PlayerSpearType.XuyenMu),
            Spear("Shield Breaker", "Goes through shields", CostType.Apple, 5, PlayerSpearType.XuyenKhien),
            Spear("Armour Breaker", "Goes through helmets and shields", CostType.HeadShot, 10, PlayerSpearType.XuyenCa2),
            Spear("Healing Spear", "Heals you after two kills", CostType.BestScore, 20, PlayerSpearType.HoiMau),
            Spear("Double Spear", "Two spears every fourth throw", CostType.WatchVideo, 3, PlayerSpearType.Ban2Tia),
            Spear("Hunter Spear", "Kills archers and spearmen in one hit", CostType.Coin, 8000, PlayerSpearType.PhiChetCungVaGiao),
            Spear("Witch Spear", "Kills mages and swordsmen in one hit", CostType.Apple, 20, PlayerSpearType.PhiChetPhuThuyVaDao),
            Spear("Ice Spear", "An ice blast that slows", CostType.HeadShot, 40, PlayerSpearType.IceSlowExp),
            Spear("Thunder Spear", "A thunder blast that strikes armour first", CostType.BestScore, 50, PlayerSpearType.GiamMauExp)
        };
        // Numbering runs after the list is built, so each number equals the spear's index: Wooden
        // Spear gets 0, Heavy Spear 1, Thunder Spear 10. Inserting or moving an entry shifts the
        // number of every spear after it.
        for (int i = 0; i < catalogue.spears.Count; i++)
        {
            catalogue.spears[i].number = i;
        }
        return catalogue;
    }

    /// <summary>
    /// The coin helmets stand at index 5 and up, since a kill pays index - 4 more with them.
    /// </summary>
    public static PlayerHelmet Helmets()
    {
        var catalogue = ScriptableObject.CreateInstance<PlayerHelmet>();
        catalogue.hats = new List<Helmet>
        {
            Helmet("No Helmet", "Nothing on your head", 0, CostType.Coin, 0, HatType.None),
            Helmet("Headband", "Looks good", 1, CostType.Coin, 500, HatType.None),
            Helmet("Spear Guard", "Turns enemy spears", 2, CostType.Coin, 2000, HatType.BlockSpear),
            Helmet("Arrow Guard", "Turns arrows", 2, CostType.Apple, 10, HatType.BlockArrow),
            Helmet("Iron Helmet", "Takes three hits", 3, CostType.HeadShot, 15, HatType.None),
            Helmet("Lucky Cap", "One more coin for each kill", 1, CostType.BestScore, 15, HatType.GetCoin),
            Helmet("Golden Crown", "Two more coins for each kill", 1, CostType.WatchVideo, 5, HatType.GetCoin)
        };
        // Same index numbering as the spears, and the coin bonus depends on it: Lucky Cap at index
        // 5 pays 5 - 4 = 1 more coin, Golden Crown at 6 pays 2. Moving either changes its bonus,
        // and a new helmet placed at 5 or later would start paying coins.
        for (int i = 0; i < catalogue.hats.Count; i++)
        {
            catalogue.hats[i].number = i;
        }
        return catalogue;
    }

    public static PlayerBooster Boosters(GameObject blueSphere, GameObject redSphere)
    {
        var catalogue = ScriptableObject.CreateInstance<PlayerBooster>();
        // Unlike spears and helmets, these numbers are passed in by hand, so they must be kept
        // equal to the list positions if entries are reordered or added.
        catalogue.boosters = new List<Booster>
        {
            Booster(0, "Blue Sphere", "A sphere that takes hits for you", 1500, blueSphere),
            Booster(1, "Red Sphere", "A sphere that sends shots back", 3000, redSphere)
        };
        return catalogue;
    }

    /// <summary>
    /// Seven waves, the last one repeating: archers alone first, then the other kinds join, and
    /// each wave's chance of extras (armour, apple, moving, teleport, two fireballs) grows.
    /// </summary>
    public static List<TurnInfor> Turns()
    {
        // Arguments are enemy count, gap, the chances of spearman, archer, mage and swordsman,
        // then the extra chance. In every wave the four kind chances add up to 1, for example 0.3
        // + 0.3 + 0.2 + 0.2 in the fourth, and the extra chance rises from 0 to 0.75.
        return new List<TurnInfor>
        {
            Turn(1, 2f, 0f, 1f, 0f, 0f, 0f),
            Turn(2, 2f, 0.5f, 0.5f, 0f, 0f, 0.2f),
            Turn(2, 2f, 0.3f, 0.4f, 0.3f, 0f, 0.3f),
            Turn(3, 2f, 0.3f, 0.3f, 0.2f, 0.2f, 0.3f),
            Turn(3, 1.5f, 0.25f, 0.25f, 0.25f, 0.25f, 0.45f),
            Turn(4, 1.5f, 0.25f, 0.25f, 0.25f, 0.25f, 0.6f),
            Turn(5, 1.5f, 0.25f, 0.25f, 0.25f, 0.25f, 0.75f)
        };
    }

    static TurnInfor Turn(int count, float gap, float spear, float bow, float staff, float sword, float extra)
    {
        var turn = ScriptableObject.CreateInstance<TurnInfor>();
        turn.enemyCount = count;
        // The gap argument becomes maxTime on the wave asset.
        turn.maxTime = gap;
        turn.enemies = new List<EnemyInfor>
        {
            new EnemyInfor { type = EnemyPrefabType.spear, percentExist = spear },
            new EnemyInfor { type = EnemyPrefabType.bow, percentExist = bow },
            new EnemyInfor { type = EnemyPrefabType.staff, percentExist = staff },
            new EnemyInfor { type = EnemyPrefabType.sword, percentExist = sword }
        };
        // The extra chance is shared out per kind: a spearman may move with the full chance, and
        // the two helmets split it in halves. In the last wave, with 0.75, that gives 0.75 to move
        // and 0.375 to each helmet.
        turn.spear = new SpearEnemy { canMovePercent = extra, hasHelmet1Percent = extra / 2, hasHelmet2Percent = extra / 2 };
        // An archer's apple takes the full extra chance, like moving, while the two shields split
        // it.
        turn.bow = new BowEnemy { canMovePercent = extra, hasApple = extra, hasShield1 = extra / 2, hasShield2 = extra / 2 };
        // A mage's three extras each take a third: the fifth wave's 0.45 gives 0.15 each for
        // teleport, shield and two fireballs.
        turn.staff = new StaffEnemy { canTeleportPercent = extra / 3, hasShieldPercent = extra / 3, twoBallPercent = extra / 3 };
        turn.sword = new SwordEnemy { hasArmor1Percent = extra / 2, hasArmor2Percent = extra / 2 };
        return turn;
    }

    static Spear Spear(string name, string description, CostType costType, int cost, PlayerSpearType type)
    {
        // Each spear gets four sprites whose names derive from its name, so "Heavy Spear" yields
        // "Heavy Spear icon", "Heavy Spear", "Heavy Spear 2" and "Heavy Spear 3".
        return new Spear
        {
            spearName = name,
            description = description,
            costType = costType,
            cost = cost,
            type = type,
            icon = Sprite.Create(name + " icon"),
            spear1 = Sprite.Create(name),
            spear2 = Sprite.Create(name + " 2"),
            spear3 = Sprite.Create(name + " 3")
        };
    }

    static Helmet Helmet(string name, string description, int blockCount, CostType costType, int cost, HatType type)
    {
        return new Helmet
        {
            helmetName = name,
            description = description,
            blockCount = blockCount,
            costType = costType,
            cost = cost,
            type = type,
            helmetImage = Sprite.Create(name)
        };
    }

    /// <summary>
    /// Every booster is priced in coins; only the amount varies. The prefab is the sphere that gets
    /// placed at the player's shield point.
    /// </summary>
    static Booster Booster(int number, string name, string description, int cost, GameObject prefab)
    {
        return new Booster
        {
            number = number,
            boosterName = name,
            description = description,
            costType = CostType.Coin,
            cost = cost,
            prefab = prefab,
            icon = Sprite.Create(name + " icon")
        };
    }
}
