/*
 * Keeps the player's progress and settings in PlayerPrefs. It exposes them through one instance in
 * ins, plus static fields for the current spear and helmet types that other scripts read directly.
 * Awake sets ins, writes defaults on first run, then loads var_Bullet and var_Helmet from their
 * saved integers. The spear, helmet and booster item lists are saved as JSON strings through
 * JsonHelper: Get methods re-read and replace the cached list, while Update methods only write to
 * PlayerPrefs. Most other members are plain getters and setters over single integer keys.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerState : MonoBehaviour
{
    public static bool isThreePow;
    public static bool isExp;
    public static bool isXuyen;
    public static int showFullCount;
    /// <summary>
    /// Combo counters that Enemy uses as coin multipliers when it is hit or killed.
    /// </summary>
    public static int hit_Combo;
    public static int head_Combo;
    public static PlayerState ins = null;
    public static PlayerSpearType var_Bullet;
    public static HatType var_Helmet;

    public PlayerSpear spear;
    public PlayerBooster booster;
    public PlayerHelmet helmet;
    public List<PlayerHelmetData> helmetData;
    public List<PlayerSpearData> spearData;
    public List<PlayerBoosterData> boosterData;

    const string PLAYER_COIN = "Player Coin";
    const string BEST_SCORE = "Best Score";
    const string SPEAR_DATA = "Spear Data";
    const string HELMET_DATA = "Helmet Data";
    const string BOOSTER_DATA = "Booster Data";
    const string CUR_SPEAR = "Current Spear";
    const string CUR_HELMET = "Current Helmet";
    const string CUR_BOOSTER = "Current Booster";
    const string CUR_APPLE = "Current Apple";
    const string BULLET = "Bullet";
    const string HELMET = "HELMET";
    const string HEAD_SHOT = "Head Shot";
    const string VIDEO_WATCH_COUNT = "Watch Video";
    const string MUSIC = "Music";
    const string SOUND = "sound";

    private void Awake()
    {
        ins = this;
        // Defaults are written before the two reads below, so on first launch those reads see the
        // stored 0 values.
        IsFirstPlay();
        var_Bullet = GetBulletType();
        var_Helmet = GetHelmet();
    }

    private void IsFirstPlay()
    {
        // This key marks that defaults have been written. Renaming it would re-run the setup on
        // existing installs, resetting every item list, coins and scores.
        if (!PlayerPrefs.HasKey("IsFirstPlay24"))
        {
            PlayerPrefs.SetInt("IsFirstPlay24", 1);

            // Helmet and spear 0 start equipped and every other one locked. The list lengths come
            // from helmet.hats and spear.spears only on this first run, because later runs load
            // the saved JSON as it is.
            helmetData = new List<PlayerHelmetData>();
            spearData = new List<PlayerSpearData>();

            PlayerHelmetData helmetStartData = new PlayerHelmetData()
            {
                number = 0,
                state = ItemState.Equip
            };
            helmetData.Add(helmetStartData);
            for (int i = 1; i < helmet.hats.Count; i++)
            {
                PlayerHelmetData helmetDataLoop = new PlayerHelmetData()
                {
                    number = i,
                    state = ItemState.Lock
                };
                helmetData.Add(helmetDataLoop);
            }

            PlayerSpearData spearStartData = new PlayerSpearData()
            {
                number = 0,
                state = ItemState.Equip
            };
            spearData.Add(spearStartData);
            for (int i = 1; i < spear.spears.Count; i++)
            {
                PlayerSpearData spearDataLoop = new PlayerSpearData()
                {
                    number = i,
                    state = ItemState.Lock
                };
                spearData.Add(spearDataLoop);
            }

            // Every booster starts locked, and CUR_BOOSTER is set below to -1, an index no booster
            // has.
            for (int i = 0; i < booster.boosters.Count; i++)
            {
                PlayerBoosterData boosterDataLoop = new PlayerBoosterData()
                {
                    number = i,
                    state = ItemState.Lock
                };
                boosterData.Add(boosterDataLoop);
            }

            PlayerPrefs.SetString(SPEAR_DATA, JsonHelper.ToJson(spearData));
            PlayerPrefs.SetString(HELMET_DATA, JsonHelper.ToJson(helmetData));
            PlayerPrefs.SetString(BOOSTER_DATA, JsonHelper.ToJson(boosterData));
            PlayerPrefs.SetInt(CUR_SPEAR, 0);
            PlayerPrefs.SetInt(CUR_HELMET, 0);
            PlayerPrefs.SetInt(CUR_BOOSTER, -1);
            PlayerPrefs.SetInt(PLAYER_COIN, 0);
            PlayerPrefs.SetInt(BEST_SCORE, 0);
            PlayerPrefs.SetInt(CUR_APPLE, 0);
            PlayerPrefs.SetInt(BULLET, 0);
            PlayerPrefs.SetInt(HELMET, 0);
            PlayerPrefs.SetInt(HEAD_SHOT, 0);
            PlayerPrefs.SetInt(VIDEO_WATCH_COUNT, 0);
            PlayerPrefs.SetInt(MUSIC, 1);
            PlayerPrefs.SetInt(SOUND, 1);
        }
        else
        {
            // Loaded lists keep the length they were saved with, even if the item catalogues have
            // changed since.
            spearData = JsonHelper.FromJson<PlayerSpearData>(PlayerPrefs.GetString(SPEAR_DATA));
            helmetData = JsonHelper.FromJson<PlayerHelmetData>(PlayerPrefs.GetString(HELMET_DATA));
            boosterData = JsonHelper.FromJson<PlayerBoosterData>(PlayerPrefs.GetString(BOOSTER_DATA));
        }
    }

    public int GetMusic()
    {
        return PlayerPrefs.GetInt(MUSIC);
    }
    public int GetSound()
    {
        return PlayerPrefs.GetInt(SOUND);
    }
    public void SetMusic(int music)
    {
        PlayerPrefs.SetInt(MUSIC, music);
    }
    public void SetSound(int sound)
    {
        PlayerPrefs.SetInt(SOUND, sound);
    }

    #region Bullet

    public void SetBullet(PlayerSpearType type)
    {
        var_Bullet = type;
        // The type is saved as the enum's integer, and GetBulletType maps it back through explicit
        // cases. Those case numbers must match the enum's values, or a saved type reads back as a
        // different one.
        PlayerPrefs.SetInt(BULLET, (int)type);
    }

    public PlayerSpearType GetBulletType()
    {
        // Any stored value outside 0 to 10 reads back as None.
        switch (PlayerPrefs.GetInt(BULLET))
        {
            case 0:
                return PlayerSpearType.None;
            case 1:
                return PlayerSpearType.AddDamageSpear;
            case 2:
                return PlayerSpearType.XuyenMu;
            case 3:
                return PlayerSpearType.XuyenKhien;
            case 4:
                return PlayerSpearType.XuyenCa2;
            case 5:
                return PlayerSpearType.HoiMau;
            case 6:
                return PlayerSpearType.Ban2Tia;
            case 7:
                return PlayerSpearType.PhiChetCungVaGiao;
            case 8:
                return PlayerSpearType.PhiChetPhuThuyVaDao;
            case 9:
                return PlayerSpearType.IceSlowExp;
            case 10:
                return PlayerSpearType.GiamMauExp;
            default:
                return PlayerSpearType.None;
        }
    }
    #endregion

    #region Helmet
    public void SetHelmet(HatType type)
    {
        var_Helmet = type;
        // Same round trip as bullets: 0 to 3 map back through GetHelmet, and anything else gives
        // None.
        PlayerPrefs.SetInt(HELMET, (int)type);
    }

    public HatType GetHelmet()
    {
        switch (PlayerPrefs.GetInt(HELMET))
        {
            case 0:
                return HatType.None;
            case 1:
                return HatType.GetCoin;
            case 2:
                return HatType.BlockSpear;
            case 3:
                return HatType.BlockArrow;
            default:
                return HatType.None;
        }
    }
    #endregion

    #region Video
    public void SetVideo(int value)
    {
        PlayerPrefs.SetInt(VIDEO_WATCH_COUNT, value);
    }

    public int GetVideo()
    {
        return PlayerPrefs.GetInt(VIDEO_WATCH_COUNT);
    }

    public void SetHeadShot(int value)
    {
        PlayerPrefs.SetInt(HEAD_SHOT, value);
    }

    public void AddHeadShot(int value)
    {
        // Read, add and write back, so a stored 5 plus 2 saves 7.
        int curValue = GetHeadShot();
        curValue += value;
        SetHeadShot(curValue);
    }

    public void AddVideo(int value)
    {
        SetVideo(GetVideo() + value);
    }

    public int GetHeadShot()
    {
        return PlayerPrefs.GetInt(HEAD_SHOT);
    }
    #endregion

    #region Coin
    public void SetCoin(int value)
    {
        PlayerPrefs.SetInt(PLAYER_COIN, value);
    }

    public void SetApple(int value)
    {
        PlayerPrefs.SetInt(CUR_APPLE, value);
    }

    public void SetBestScore(int value)
    {
        PlayerPrefs.SetInt(BEST_SCORE, value);
    }

    public int GetCoin()
    {
        return PlayerPrefs.GetInt(PLAYER_COIN);
    }

    public int GetApple()
    {
        return PlayerPrefs.GetInt(CUR_APPLE);
    }

    public int GetBestScore()
    {
        return PlayerPrefs.GetInt(BEST_SCORE);
    }
    #endregion

    #region Spear
    public void SetCurSpearIndex(int index)
    {
        PlayerPrefs.SetInt(CUR_SPEAR, index);
    }

    public int GetCurSpearIndex()
    {
        return PlayerPrefs.GetInt(CUR_SPEAR);
    }
    #endregion

    #region Helmet
    public void SetCurHelmetIndex(int index)
    {
        PlayerPrefs.SetInt(CUR_HELMET, index);
    }

    public int GetCurHelmetIndex()
    {
        return PlayerPrefs.GetInt(CUR_HELMET);
    }
    #endregion

    #region Booster
    public void SetCurBoosterIndex(int index)
    {
        PlayerPrefs.SetInt(CUR_BOOSTER, index);
    }

    public int GetCurBoosterIndex()
    {
        return PlayerPrefs.GetInt(CUR_BOOSTER);
    }
    #endregion

    #region Data

    public void UpdateSpearData(List<PlayerSpearData> data)
    {
        // Writes only to PlayerPrefs. The cached spearData field changes only when GetSpearData
        // reloads it.
        PlayerPrefs.SetString(SPEAR_DATA, JsonHelper.ToJson(data));
    }

    public void UpdateHelmetData(List<PlayerHelmetData> data)
    {
        PlayerPrefs.SetString(HELMET_DATA, JsonHelper.ToJson(data));
    }


    public List<PlayerHelmetData> GetHelmetData()
    {
        // Each call replaces the cached list with a fresh parse, so lists fetched earlier are no
        // longer the cached one.
        helmetData = JsonHelper.FromJson<PlayerHelmetData>(PlayerPrefs.GetString(HELMET_DATA));
        return helmetData;
    }

    public List<PlayerSpearData> GetSpearData()
    {
        spearData = JsonHelper.FromJson<PlayerSpearData>(PlayerPrefs.GetString(SPEAR_DATA));
        return spearData;
    }
    #endregion


    #region Booster

    public void UpdateBoosterData(List<PlayerBoosterData> data)
    {
        PlayerPrefs.SetString(BOOSTER_DATA, JsonHelper.ToJson(data));
    }

    public List<PlayerBoosterData> GetPlayerBoosterData()
    {
        boosterData = JsonHelper.FromJson<PlayerBoosterData>(PlayerPrefs.GetString(BOOSTER_DATA));
        return boosterData;
    }

    #endregion
}
