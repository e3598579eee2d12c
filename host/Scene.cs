// The game's one scene, built in code as the engine would load it: the objects are made under an
// inactive root and then activated together, so that every Awake has run before the first Start.
// Prefabs stay under a root that is never active and are copied out by Instantiate. Art and sounds
// are blank placeholders named after their use; every button is named after its handler.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public partial class Scene
{
    /// <summary>
    /// Made inactive first and only activated at the end of the constructor, so all objects built
    /// beneath it wake together.
    /// </summary>
    public GameObject root;
    public GameObject canvas;
    public readonly List<GameObject> panels = new List<GameObject>();
    public AudioSource music;

    /// <summary>
    /// Parent of every template; it stays inactive, so templates never run their own scripts.
    /// </summary>
    Transform prefabs;
    UIManager ui;
    PauseManager pause;

    /// <summary>
    /// The build order matters: the body parts come before the enemies and the player, which keep a
    /// reference to them. The UIManager comes before any button, since every button adds its click
    /// sound. The menu comes before the HUD and the two-player panels, which use the PauseManager
    /// it creates.
    /// </summary>
    public Scene()
    {
        root = new GameObject("Scene");
        // Deactivating before anything is added keeps each component added below from running
        // Awake until the root is activated in the last step.
        root.SetActive(false);
        prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);

        var camera = Make("Main Camera", root.transform);
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        // With an orthographic size of 10 the camera shows 20 world units from top to bottom,
        // centred on the origin.
        camera.AddComponent<Camera>().orthographicSize = 10;
        camera.AddComponent<Resolution>();
        Make("EventSystem", root.transform).AddComponent<EventSystem>();

        var spears = Catalogue.Spears();
        var helmets = Catalogue.Helmets();
        // The two booster spheres are built here, before the catalogues are handed out, because
        // the booster entries carry them as prefabs.
        var boosters = Catalogue.Boosters(Sphere<BlueSpere>("BlueSpere", Armor.EnergyShield), Sphere<RedSpere>("RedSpere", Armor.ReflativeShield));

        var state = Make("PlayerState", root.transform).AddComponent<PlayerState>();
        // The same three catalogue instances go to PlayerState, WeaponManager, the shop and both
        // inventories, so a change made through one is seen by all of them.
        state.spear = spears;
        state.helmet = helmets;
        state.booster = boosters;
        // Starts with no booster data; nothing is filled in here.
        state.boosterData = new List<PlayerBoosterData>();

        var weapons = Make("WeaponManager", root.transform).AddComponent<WeaponManager>();
        weapons.spear = spears;
        weapons.helmet = helmets;
        weapons.booster = boosters;

        BuildAudio();
        BuildWalls();
        // Must run before Enemies and PlayerPrefab, because both copy the bodyParts field; if it
        // ran later, that field would still be null when they read it.
        BuildBodyParts();
        // Held in a local because the item spawner below takes its heart from this same list, so
        // the heart it spawns is the factory's prefab.
        var effects = Effects();
        Make("EffectFactory", root.transform).AddComponent<EffectFactory>().pools = effects;
        Make("EnemyFactory", root.transform).AddComponent<EnemyFactory>().pools = Enemies();
        Make("WeaponFactory", root.transform).AddComponent<WeaponFactory>().pools = Projectiles();
        var spawner = Make("EnemySpawner", root.transform).AddComponent<EnemySpawner>();
        spawner.turns = Catalogue.Turns();
        spawner.offset = new Vector2(2, 2);
        Make("ItemSpawner", root.transform).AddComponent<ItemSpawner>().heart = effects.Find(e => e.type == EffectPrefabType.Heart).prefab;

        canvas = Make("Canvas", root.transform);
        // Created before any button, since Btn adds ui.ButtonClick to each one.
        ui = Make("UIManager", root.transform).AddComponent<UIManager>();
        var game = Make("GameController", root.transform).AddComponent<GameController>();
        // The player stands low on the left of the view, which spans x from about -13 up on this
        // side.
        game.playerPosition = new Vector2(-13, -4);
        game.line = Make("AimLine", root.transform).AddComponent<LineRenderer>();
        game.line.gameObject.SetActive(false);
        game.image1 = Mark("AimStart");
        game.image2 = Mark("AimEnd");
        game.playerPrefab = PlayerPrefab(spears, helmets, boosters);
        // The left player shoots from side 1 with angles -1 to 85; the right one shoots from side
        // -1 with angles -95 to 95.
        game.leftPlayerPre = SidePlayer<LeftPlayer, LeftPlayerController>("LeftPlayer", spears, 1, -1f, 85f);
        game.rightPlayerPre = SidePlayer<RightPlayer, RightPlayerController>("RightPlayer", spears, -1, -95f, 95f);
        game.energyShield = EnergyShield();

        // The player that stands in the menu, as placed in the scene with its aim line.
        var player = Object.Instantiate(game.playerPrefab, root.transform);
        // The copy is parented under the still-inactive root, so it wakes with the rest of the
        // scene rather than at once.
        player.transform.position = game.playerPosition;
        // Only this menu player gets the aim line and its two end marks.
        player.GetComponent<PlayerController>().SetObjectTip(game.line, game.image1, game.image2);

        // BuildMenu must come first: it creates the PauseManager that BuildPlay and BuildTwoPlayer
        // use.
        BuildMenu(spears, helmets, boosters);
        BuildPlay();
        BuildTwoPlayer();

        // Activating the root runs every Awake in the hierarchy before the first Start.
        root.SetActive(true);
    }

    /// <summary>
    /// One short clip per AudioType: 4410 samples at 44100 Hz is a tenth of a second of mono. The
    /// music is 441000 samples, ten seconds of stereo, and loops.
    /// </summary>
    void BuildAudio()
    {
        var audio = Make("AudioManager", root.transform).AddComponent<AudioManager>();
        audio.audioCount = 5;
        audio.listClip = new List<ClipInfor>();
        foreach (AudioType type in System.Enum.GetValues(typeof(AudioType)))
        {
            audio.listClip.Add(new ClipInfor
            {
                soundType = SoundType.Audio,
                type = type,
                clip = AudioClip.Create(type.ToString(), 4410, 1, 44100, false),
                volume = 1f
            });
        }
        music = Make("Music", audio.transform).AddComponent<AudioSource>();
        music.clip = AudioClip.Create("Music", 441000, 2, 44100, true);
        music.loop = true;
        // musicAudio is not public, so it is filled by reflection, as the inspector would.
        Set(audio, "musicAudio", music);
    }

    void BuildMenu(PlayerSpear spears, PlayerHelmet helmets, PlayerBooster boosters)
    {
        var menu = Make("MainMenuManager", root.transform).AddComponent<MainMenuManager>();
        pause = Make("PauseManager", root.transform).AddComponent<PauseManager>();
        pause.musicOn = Sprite.Create("MusicOn");
        pause.musicOff = Sprite.Create("MusicOff");
        pause.soundOn = Sprite.Create("SoundOn");
        pause.soundOff = Sprite.Create("SoundOff");
        pause.btnMusics = new List<Button>();
        pause.btnsounds = new List<Button>();

        // Only the main menu is active when the scene starts; every other panel waits to be shown.
        var panel = Panel("MainMenu", canvas.transform, true);
        ui.mainMenuUI = panel;
        menu.coinText = Label(panel.transform, "Coins");
        menu.bestScoreText = Label(panel.transform, "BestScore");
        menu.appleText = Label(panel.transform, "Apples");
        menu.headShotText = Label(panel.transform, "Headshots");
        menu.btnGame = Make("GameButtons", panel.transform);
        Btn(menu.btnGame.transform, "PlayerOne", menu.PlayerOne);
        Btn(menu.btnGame.transform, "PlayerMulti", menu.PlayerMulti);
        Btn(menu.btnGame.transform, "Shop", menu.Shop);
        Btn(menu.btnGame.transform, "AddCoin", menu.AddCoin);
        // Each sound and music button is added to the PauseManager's lists, the menu's here and
        // the pause panel's below, so one manager holds every copy of both toggles.
        pause.btnsounds.Add(Btn(menu.btnGame.transform, "ChangeSound", pause.ChangeSound));
        pause.btnMusics.Add(Btn(menu.btnGame.transform, "ChangeMusic", pause.ChangeMusic));

        var view = Panel("ShopView", panel.transform, false);
        menu.shopView = view;
        var shop = Make("ShopController", view.transform).AddComponent<ShopController>();
        shop.spear = spears;
        shop.helmet = helmets;
        shop.booster = boosters;
        // btn1 marks the selected tab and btn2 the others; the spear tab starts selected.
        shop.btn1 = Sprite.Create("TabSelected");
        shop.btn2 = Sprite.Create("Tab");
        shop.btnSpear = Btn(view.transform, "ChangeToSpearShop", shop.ChangeToSpearShop).image;
        shop.btnHelmet = Btn(view.transform, "ChangeToHelmetShop", shop.ChangeToHelmetShop).image;
        shop.btnBooster = Btn(view.transform, "ChangeToBoosterShop", shop.ChangeToBoosterShop).image;
        shop.btnMoreCoins = Btn(view.transform, "ChangeToMoreCoins", shop.ChangeToMoreCoins).image;
        shop.btnSpear.sprite = shop.btn1;
        shop.btnHelmet.sprite = shop.btn2;
        shop.btnBooster.sprite = shop.btn2;
        shop.btnMoreCoins.sprite = shop.btn2;
        Btn(view.transform, "CloseShopView", menu.CloseShopView);
        // The row is a template under the inactive prefabs root, to be copied once per shop item.
        shop.item = ShopRow();

        // Each pack amount yields both the store product id and the coins granted, for example
        // "coins_5000" paying 5000.
        int[] packs = { 1000, 5000, 20000 };
        shop.IAP_Products = new GameObject[packs.Length];
        for (int i = 0; i < packs.Length; i++)
        {
            var store = Make("PurchaseProduct", view.transform).AddComponent<IAPButton>();
            store.productId = "coins_" + packs[i];
            var buy = store.gameObject.AddComponent<IAPBuy>();
            buy.coin = packs[i];
            var result = store.gameObject.AddComponent<TestIAP>();
            // On a completed purchase the coins are granted first, then the result handler runs; a
            // failed purchase only reaches the result handler.
            store.onPurchaseComplete.AddListener(buy.BuyCompleted);
            store.onPurchaseComplete.AddListener(result.MuaThanhCong);
            store.onPurchaseFailed.AddListener(result.MuaThatBai);
            // A null name puts the Image and Button on the product object itself rather than on a
            // new child.
            Btn(store.transform, null, store.PurchaseProduct);
            Label(store.transform, "Pack").text = packs[i] + " coins";
            shop.IAP_Products[i] = store.gameObject;
        }

        // The pause panel of one player, with its own sound and music buttons.
        var paused = Panel("Pause", canvas.transform, false);
        // The same panel goes to both UIManager and PauseManager, so showing it from either one
        // affects the other.
        ui.pauseUI = paused;
        pause.pauseUI = paused;
        pause.btnsounds.Add(Btn(paused.transform, "ChangeSound", pause.ChangeSound));
        pause.btnMusics.Add(Btn(paused.transform, "ChangeMusic", pause.ChangeMusic));
        Btn(paused.transform, "Resume", pause.Resume);
        Btn(paused.transform, "Replay", pause.Replay);
        Btn(paused.transform, "BackMainMenu", pause.BackMainMenu);
    }

    /// <summary>
    /// One shop row: ItemShop with its texts, cost icon and Buy button.
    /// </summary>
    GameObject ShopRow()
    {
        // Built under the prefabs root, so the template row never runs itself; the shop copies it.
        var row = Make("ItemShop", prefabs).AddComponent<ItemShop>();
        row.icon = Picture(row.transform, "Icon");
        row.itemName = Label(row.transform, "Name");
        row.description = Label(row.transform, "Description");
        row.iconCost = Picture(row.transform, "CostIcon");
        // The cost text is placed under its icon, so moving the icon moves the text as well.
        row.costText = Label(row.iconCost.transform, "Cost");
        row.costs = new[] { Sprite.Create("Coin"), Sprite.Create("BestScore"), Sprite.Create("Apple"), Sprite.Create("HeadShot"), Sprite.Create("Video") };
        // The button's two looks are for buying and for equipping.
        row.btns = new[] { Sprite.Create("Buy"), Sprite.Create("Equip") };
        row.btnBuy = Btn(row.transform, "Buy", row.Buy);
        row.btnText = Label(row.btnBuy.transform, "ButtonText");
        return row.gameObject;
    }

    void BuildPlay()
    {
        var hud = Panel("HUD", canvas.transform, false);
        ui.onPlayUI = hud;
        ui.scoreText = Label(hud.transform, "Score");
        ui.coinScore = Label(hud.transform, "Coins");
        Btn(hud.transform, "OnPause", ui.OnPause);
        Btn(hud.transform, "ThreePow", ui.ThreePow);
        Btn(hud.transform, "ExpShoot", ui.ExpShoot);
        Btn(hud.transform, "XuyenShoot", ui.XuyenShoot);
        var fly = Make("FlyText", hud.transform).AddComponent<Fly>();
        fly.text = fly.gameObject.AddComponent<Text>();
        fly.anim = fly.gameObject.AddComponent<Animator>();
        // The flying text's clip calls EndAnimation at one second; the object starts inactive and
        // serves as UIManager's template.
        fly.anim.AddEvent("IsFly", 1f, "EndAnimation");
        fly.gameObject.SetActive(false);
        ui.fly_Text = fly.gameObject;
        // The pause manager gets the same HUD that UIManager shows during play.
        pause.onPlayUI = hud;

        var lose = Make("LoseManager", root.transform).AddComponent<LoseManager>();
        var panel = Panel("Lose", canvas.transform, false);
        ui.loseUI = panel;
        lose.scoreText = Label(panel.transform, "Score");
        lose.coinText = Label(panel.transform, "Coins");
        lose.headShotText = Label(panel.transform, "Headshots");
        lose.appleCountText = Label(panel.transform, "Apples");
        lose.hitCountText = Label(panel.transform, "Hits");
        lose.totalShotText = Label(panel.transform, "Shots");
        lose.bestScoreText = Label(panel.transform, "Best");
        // The new best label gets a fixed text and its own Animator, and LoseManager keeps the
        // label's object.
        var best = Label(panel.transform, "NewBest");
        best.text = "New best";
        best.gameObject.AddComponent<Animator>();
        lose.bestAnim = best.gameObject;
        // Two alternative groups on the lose panel: one holds the reward bonus and video button,
        // the other is empty.
        lose.btnHasReward = Make("Reward", panel.transform);
        lose.rewardBonus = Label(lose.btnHasReward.transform, "RewardBonus");
        lose.videoReward = Btn(lose.btnHasReward.transform, "RewardVideo", lose.RewardVideo).gameObject;
        lose.btnNoHasReward = Make("NoReward", panel.transform);
        Btn(panel.transform, "NewGame", lose.NewGame);
        Btn(panel.transform, "BackHome", lose.BackHome);
        Btn(panel.transform, "Rate", lose.Rate);
        Btn(panel.transform, "LeaderBoard", lose.LeaderBoard);
    }

    void BuildTwoPlayer()
    {
        var multi = Make("MultiPlayerUIManager", root.transform).AddComponent<MultiPlayerUIManager>();
        var hud = Panel("TwoPlayerHUD", canvas.transform, false);
        multi.onPlayUI = hud;
        // Five life icons per side, made in pairs, so index i in each array is that side's i-th
        // life.
        multi.leftHealth = new GameObject[5];
        multi.rightHealth = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            multi.leftHealth[i] = Picture(hud.transform, "LeftLife").gameObject;
            multi.rightHealth[i] = Picture(hud.transform, "RightLife").gameObject;
        }
        Btn(hud.transform, "Pause", multi.Pause);

        var paused = Panel("TwoPlayerPause", canvas.transform, false);
        multi.onPauseUI = paused;
        Btn(paused.transform, "Resume", multi.Resume);
        // The two-player pause and win panels reuse the one-player PauseManager's way back to the
        // menu.
        Btn(paused.transform, "BackMainMenu", pause.BackMainMenu);

        var win = Panel("Win", canvas.transform, false);
        multi.onWinUi = win;
        multi.textWin = Label(win.transform, "Winner");
        Btn(win.transform, "RePlay", multi.RePlay);
        Btn(win.transform, "BackMainMenu", pause.BackMainMenu);
    }

    /// <summary>
    /// The player of one-player games: the body and throw of every player, the helmet on its head,
    /// the shield point for the booster and the power-up effects; a drag is taken from flat to
    /// steep.
    /// </summary>
    GameObject PlayerPrefab(PlayerSpear spears, PlayerHelmet helmets, PlayerBooster boosters)
    {
        // Side 1 with angles -1 to 85, the same as the left player of the two-player game, but
        // throwing the one-player spear.
        var controller = Thrower<Player, PlayerController>("Player", WeaponType.PlayerSpear, 1, -1f, 85f, out var spear);
        var go = controller.gameObject;
        go.GetComponent<Player>().exp = bodyParts;
        // The array holds pairs of a controller field and an object name, stepped two at a time:
        // for i = 0, "threePowEff" gets the particle system on the inactive "ThreePow" object.
        string[] effects = { "threePowEff", "ThreePow", "boomEff", "ExpShoot", "xuyenEff", "XuyenShoot" };
        for (int i = 0; i < effects.Length; i += 2)
        {
            var particles = Make(effects[i + 1], go.transform);
            particles.SetActive(false);
            Set(controller, effects[i], particles.AddComponent<ParticleSystem>());
        }

        var inventory = go.AddComponent<Inventory>();
        inventory.spearData = spears;
        inventory.helmetData = helmets;
        inventory.boosterData = boosters;
        // Both renderers hang under the held spear, so the inventory's spear sprites move with it.
        inventory.spear1 = Make("Spear1", spear).AddComponent<SpriteRenderer>();
        inventory.spear2 = Make("Spear2", spear).AddComponent<SpriteRenderer>();
        // Hat returns an inactive object, so it is activated here; its sprite is cleared so
        // nothing shows until the inventory sets a helmet image.
        var helmet = Hat(controller.head, "Helmet", "Untagged", Armor.NormalHelmet, 1);
        helmet.SetActive(true);
        inventory.helmetSprite = helmet.GetComponent<SpriteRenderer>();
        inventory.helmetSprite.sprite = null;
        inventory.shieldPoint = Make("ShieldPoint", go.transform).transform;
        // Half a unit up, the same offset an enemy's sphere gets, so the booster sphere sits
        // centred on the body.
        inventory.shieldPoint.localPosition = new Vector3(0, 0.5f, 0);
        return go;
    }

    /// <summary>
    /// A player of the two-player game: the body and throw of every player, with the held spear
    /// that Inventory_2 shows. The right player takes aims outside its angles.
    /// </summary>
    GameObject SidePlayer<TPlayer, TController>(string name, PlayerSpear spears, float side, float minAngle, float maxAngle)
        where TPlayer : Entity where TController : MonoBehaviour
    {
        // Unlike the one-player player, this one has no helmet, shield point or power-up effects,
        // only the held spear's two renderers.
        var go = Thrower<TPlayer, TController>(name, WeaponType.PlayerSpear2P, side, minAngle, maxAngle, out var spear).gameObject;
        var inventory = go.AddComponent<Inventory_2>();
        inventory.spearData = spears;
        inventory.spear1 = Make("Spear1", spear).AddComponent<SpriteRenderer>();
        inventory.spear2 = Make("Spear2", spear).AddComponent<SpriteRenderer>();
        return go;
    }

    /// <summary>
    /// What every player has: the body of a fighter, the held spear, and the throw of its spear
    /// between its angles from a point on its side (1 for the left, -1 for the right), clear of its
    /// own colliders, by the attack clip.
    /// </summary>
    TController Thrower<TPlayer, TController>(string name, WeaponType weapon, float side, float minAngle, float maxAngle, out Transform spear)
        where TPlayer : Entity where TController : MonoBehaviour
    {
        // The attack clip fires ShootWeapon at 0.2 seconds and ends at 0.4, sooner than an enemy's
        // 0.3.
        var player = Fighter<TPlayer>(name, "Player", 0.2f, out var dead, out var parts);
        var go = player.gameObject;
        var controller = go.AddComponent<TController>();
        Set(player, "p_Controller", controller);
        Set(player, "dead", dead);
        // The head collider sits under the upper body, so its parent is the AboveBody transform.
        var above = parts[0].transform.parent;
        spear = Make("Spear", above).transform;
        // Names and values are matched by index, so the two arrays must stay in the same order;
        // the spear is passed as its GameObject, the others as transforms.
        string[] fields = { "aboveBody", "head", "body", "leg", "spear" };
        object[] values = { above, parts[0].transform, parts[1].transform, parts[2].transform, spear.gameObject };
        for (int i = 0; i < fields.Length; i++)
        {
            Set(controller, fields[i], values[i]);
        }
        var shootPoint = Make("ShootPoint", go.transform).transform;
        // The shoot point moves to the facing side: x is 2 for the left player and -2 for the
        // right, always 1.5 up.
        shootPoint.localPosition = new Vector3(2f * side, 1.5f);
        Set(controller, "shootPoint", shootPoint);
        Set(controller, "p_Weapon", Asset(weapon));
        Set(controller, "minAngle", minAngle);
        Set(controller, "maxAngle", maxAngle);
        // Every player gets the same maximum throw force of 1500.
        Set(controller, "maxForce", 1500f);
        return controller;
    }

    /// <summary>
    /// The shield that a two-player player comes in with: armour around its body that takes spears.
    /// </summary>
    GameObject EnergyShield()
    {
        // The shield stays a template under the prefabs root and is placed half a unit up, like
        // the spheres.
        var go = Make("EnergyShield", prefabs);
        go.layer = LayerMask.NameToLayer("Armor");
        go.transform.localPosition = new Vector3(0, 0.5f);
        go.AddComponent<SpriteRenderer>().sprite = Sprite.Create("BlueRotationEnergy");
        go.AddComponent<CircleCollider2D>().radius = 1.5f;
        go.AddComponent<BlueRotationEnergy>().shieldName = Armor.EnergyShield;
        return go;
    }

    /// <summary>
    /// A booster's sphere, put at the player's shield point when equipped.
    /// </summary>
    GameObject Sphere<T>(string name, Armor armor) where T : MonoBehaviour
    {
        // Made active under the inactive prefabs root; EnemySphere deactivates its own copy, while
        // the booster spheres are left as they are.
        var go = Make(name, prefabs);
        go.layer = LayerMask.NameToLayer("Armor");
        go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(name);
        go.AddComponent<CircleCollider2D>().radius = 1.5f;
        var anim = go.AddComponent<Animator>();
        var sphere = go.AddComponent<T>();
        // These fields are filled through reflection, so they can be set on each of the sphere
        // types this method is given.
        Set(sphere, "shieldName", armor);
        Set(sphere, "maxHealth", 3);
        Set(sphere, "anim", anim);
        return go;
    }

    /// <summary>
    /// A body part: a trigger box on the part's layer, placed where the part stands.
    /// </summary>
    static BoxCollider2D Part(Transform parent, string name, string layer, Vector2 position, Vector2 size)
    {
        // The part's layer is looked up by name, so each part lands on the layer sharing its name.
        var go = Make(name, parent);
        go.layer = LayerMask.NameToLayer(layer);
        go.transform.localPosition = position;
        return Box(go, size, Vector2.zero);
    }

    /// <summary>
    /// Every box made here is a trigger, whether for walls, projectiles, armour or body parts.
    /// </summary>
    static BoxCollider2D Box(GameObject go, Vector2 size, Vector2 offset)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = size;
        box.offset = offset;
        return box;
    }

    /// <summary>
    /// The aim marks live under the root, hidden until aiming shows them.
    /// </summary>
    GameObject Mark(string name)
    {
        var go = Make(name, root.transform);
        go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Every panel, nested or not, is recorded in the panels list whatever its starting state.
    /// </summary>
    GameObject Panel(string name, Transform parent, bool active)
    {
        var go = Make(name, parent);
        go.AddComponent<Image>().sprite = Sprite.Create(name);
        go.SetActive(active);
        panels.Add(go);
        return go;
    }

    /// <summary>
    /// A button that calls its handler and plays the click sound, as every button of the game does.
    /// A null name puts the button on the parent object itself.
    /// </summary>
    Button Btn(Transform parent, string name, UnityAction handler)
    {
        // With a null name the image takes the parent's name as its sprite, for example
        // "PurchaseProduct".
        var go = name == null ? parent.gameObject : Make(name, parent);
        go.AddComponent<Image>().sprite = Sprite.Create(go.name);
        var button = go.AddComponent<Button>();
        // The handler is added first, so it runs before the click sound on each press.
        button.onClick.AddListener(handler);
        button.onClick.AddListener(ui.ButtonClick);
        return button;
    }

    static Text Label(Transform parent, string name)
    {
        return Make(name, parent).AddComponent<Text>();
    }

    static Image Picture(Transform parent, string name)
    {
        var image = Make(name, parent).AddComponent<Image>();
        image.sprite = Sprite.Create(name);
        return image;
    }

    /// <summary>
    /// Made under its parent before any component is added, so nothing wakes until the scene does.
    /// </summary>
    static GameObject Make(string name, Transform parent)
    {
        var go = new GameObject(name);
        // Passing false keeps the new object's local position relative to its parent rather than
        // its world position.
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Fills a private serialized field, as the inspector does.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        // The field must exist on the target's type under that exact name; otherwise GetField
        // returns null and the call throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
