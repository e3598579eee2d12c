/// <summary>
/// The game's enums. PlayerSpearType and HatType are stored in PlayerPrefs as ints, so their order
/// must not change.
/// </summary>
public enum PlayerSpearType
{
    None,
    AddDamageSpear,
    XuyenMu,
    XuyenKhien,
    XuyenCa2,
    HoiMau,
    Ban2Tia,
    PhiChetCungVaGiao,
    PhiChetPhuThuyVaDao,
    IceSlowExp,
    GiamMauExp
}

public enum HatType
{
    None,
    GetCoin,
    BlockSpear,
    BlockArrow
}

public enum ItemState
{
    Lock,
    Unlock,
    Equip
}

/// <summary>
/// Same order as ItemShop.costs.
/// </summary>
public enum CostType
{
    Coin,
    BestScore,
    Apple,
    HeadShot,
    WatchVideo
}

public enum Armor
{
    EnergyShield,
    ReflativeShield,
    MetalShield,
    WoodShield,
    NormalHelmet,
    CoinHelmet
}

public enum BodyType
{
    Head,
    Body,
    Leg
}

public enum EnemyPrefabType
{
    spear,
    bow,
    staff,
    sword
}

public enum EnemyType
{
    Arrow,
    Spear,
    Mage,
    Sword
}

/// <summary>
/// One pool in WeaponFactory for each kind of projectile.
/// </summary>
public enum WeaponType
{
    Arrow,
    PlayerSpear,
    PlayerSpear2P,
    EnemySpear,
    Knife,
    FireBall
}

public enum EffectPrefabType
{
    Blood,
    HeadShot,
    SmallEXp,
    BoomEXP,
    IceEXP,
    ThunderExp,
    Thunder,
    Heart
}

public enum AudioType
{
    Dead,
    HitHuman,
    HitArmor,
    Attack,
    IceExp,
    thunderExp,
    ButtonClick
}

public enum SoundType
{
    Audio,
    Music
}

public enum EventID
{
    OnLoadMainMenu,
    OnLoadNewGame,
    OnLoad2Player,
    OnWin2Player,
    OnPlayerDead,
    OnLeftPlayerDied,
    OnRightPlayerDied,
    OnEnemyDead,
    OnPlayerShoot,
    OnHeadShot,
    OnBulletHit,
    OnHitApple,
    OnLose,
    OnSpearChange,
    OnHelmetChange,
    OnBoosterChange,
    ShowShop,
    CloseShop
}
