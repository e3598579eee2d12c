using UnityEngine;

/// <summary>
/// Scene singleton that holds the three equipment catalogs and the current spear, helmet and
/// booster. Awake publishes the instance. Start reads the saved indices from PlayerState but
/// resolves only the spear, so the current helmet and booster stay null until SetHelmet or
/// SetBooster runs. PlayerBullet reads the spear through GetCurSpear each time it is enabled.
/// </summary>
public class WeaponManager : MonoBehaviour
{
    public static WeaponManager ins;
    //Spear

    public PlayerSpear spear;
    public PlayerHelmet helmet;
    public PlayerBooster booster;

    Spear curSpear;
    Helmet curHelmet;
    Booster curBooster;
    /// <summary>
    /// Holds a spear's number field, which GetSpearFromNumber matches, not a list position.
    /// </summary>
    public int curSpearIndex = 0;
    public int curHelmetIndex = 0;
    public int curBoosterIndex;

    private void Awake()
    {
        ins = this;
    }

    void Start()
    {
        PlayerState playerCondition = PlayerState.ins;

        curSpearIndex = playerCondition.GetCurSpearIndex();
        curBoosterIndex = playerCondition.GetCurBoosterIndex();
        curHelmetIndex = playerCondition.GetCurHelmetIndex();
        SetSpear(curSpearIndex);


    }

    public void SetCurSpearName(int index)
    {
        // Stores the index only; the current spear stays the same until SetSpear runs.
        curSpearIndex = index;
    }

    public Spear GetSpearFromNumber(int number)
    {
        // The search is linear by number and falls back to the first entry when no number matches.
        // It also sets curSpear as a side effect.
        Spear s = spear.spears[0];
        foreach(Spear e in spear.spears)
        {
            if(e.number == number)
            {
                s = e;
                break;
            }
        }
        curSpear = s;
        return s;
    }

    

    public Helmet GetHelmet(int number)
    {
        // The search is linear by number, with the first hat as the fallback, and it also sets
        // curHelmet.
        Helmet helmet = this.helmet.hats[0];
        foreach(Helmet hat in this.helmet.hats)
        {
            if(hat.number == number)
            {
                helmet = hat;
                break;
            }
        }
        curHelmet = helmet;
        return helmet;
    }

    public Booster GetBooster(int number)
    {
        // Unlike spears and helmets, boosters are looked up by list position, and -1 means no
        // booster.
        if (number == -1)
            return null;

        return booster.boosters[number];
    }

    public void SetSpear(int number)
    {
        curSpearIndex = number;
        curSpear = GetSpearFromNumber(number);
    }

    public void SetHelmet(int number)
    {
        curHelmetIndex = number;
        curHelmet = GetHelmet(number);
    }

    public void SetBooster(int number)
    {
        curBoosterIndex = number;
        curBooster = GetBooster(number);
    }

    public Booster GetCurBooster()
    {
        return curBooster;
    }

    public Spear GetCurSpear()
    {
        return curSpear;
    }

    public Helmet GetHelmet()
    {
        return curHelmet;
    }
}
