/*
 * Shows the player's equipped spear sprites, helmet and booster, using the indexes stored in
 * PlayerState. Start applies all three once and then subscribes to the three change events, each
 * of which re-reads its index and re-applies it. The handlers are kept in fields so OnDestroy can
 * remove the same delegate instances it registered.
 */
using DemoObserver;
using UnityEngine;

public class Inventory : MonoBehaviour
{
    #region Public Variables

    public PlayerHelmet helmetData;
    public PlayerSpear spearData;
    public PlayerBooster boosterData;

    public SpriteRenderer spear1;
    public SpriteRenderer spear2;
    public SpriteRenderer helmetSprite;
    public Transform shieldPoint;

    #endregion

    #region Private Variables

    private int spearIndex;
    private int helmetIndex;
    private int boosterIndex;

    #endregion

    #region Bind Methods

    /// <summary>
    /// Stored so RemoveEvent gets the exact delegate that was registered; a new lambda would not
    /// match it.
    /// </summary>
    System.Action<object> A_ChangeSpear;
    System.Action<object> A_ChangeHelmet;
    System.Action<object> A_OnChangeBooster;

    #endregion

    #region Game Methods

    void Start()
    {
        ChangeSpear();
        ChangeHelmet();
        ChangeBooster();

        //bind
        A_ChangeSpear = param => ChangeSpear();
        A_ChangeHelmet = _ => ChangeHelmet();
        A_OnChangeBooster = _ => ChangeBooster();

        this.RegisterListener(EventID.OnSpearChange, A_ChangeSpear);
        this.RegisterListener(EventID.OnHelmetChange, A_ChangeHelmet);
        this.RegisterListener(EventID.OnBoosterChange, A_OnChangeBooster);
    }

    #endregion

    #region Spear Methods

    /// <summary>
    /// number must be a valid index into spears; both sprite renderers are set from that one entry.
    /// </summary>
    public void ChangeSpear(int number)
    {
        Spear spear = spearData.spears[number];
        spear1.sprite = spear.spear1;
        spear2.sprite = spear.spear2;
    }

    public void ChangeSpear()
    {
        spearIndex = PlayerState.ins.GetCurSpearIndex();
        ChangeSpear(spearIndex);
    }

    #endregion

    #region Helmet Methods

    public void ChangeHelmet()
    {
        helmetIndex = PlayerState.ins.GetCurHelmetIndex();
        ChangeHelmet(helmetIndex);
    }

    public void ChangeHelmet(int number)
    {
        // Index 0 clears the sprite and disables the collider. Index 1 disables the collider but
        // leaves the current sprite. Indexes 2 and above read from hats.
        if (number == 0)
        {
            helmetSprite.sprite = null;
            helmetSprite.gameObject.GetComponent<Collider2D>().enabled = false;
        }
        else if(number == 1)
        {
            helmetSprite.gameObject.GetComponent<Collider2D>().enabled = false;
        }
        else 
        {
            // GetCoin hats keep the collider off, while other hats turn it on; both branches set
            // the sprite and the HatInfor health and type.
            if (helmetData.hats[number].type == HatType.GetCoin)
            {
                helmetSprite.gameObject.GetComponent<Collider2D>().enabled = false;
                Helmet hat = helmetData.hats[number];
                helmetSprite.sprite = hat.helmetImage;
                HatInfor hatInfor = helmetSprite.GetComponent<HatInfor>();
                hatInfor.SetHealth(hat.blockCount);
                hatInfor.type = hat.type;
            }
            else
            {
                helmetSprite.gameObject.GetComponent<Collider2D>().enabled = true;
                Helmet hat = helmetData.hats[number];
                helmetSprite.sprite = hat.helmetImage;
                HatInfor hatInfor = helmetSprite.GetComponent<HatInfor>();
                hatInfor.SetHealth(hat.blockCount);
                hatInfor.type = hat.type;
            }

        }

    }

    #endregion

    #region Booster Methods

    public void ChangeBooster()
    {
        boosterIndex = PlayerState.ins.GetCurBoosterIndex();
        ChangeBooster(boosterIndex);
    }

    public void ChangeBooster(int number)
    {
        // -1 means no booster, and the existing child under shieldPoint is left in place.
        if (number == -1)
            return;

        // Destroy is deferred, so childCount stays the same during the loop and every child is
        // reached.
        for (int i = 0; i < shieldPoint.childCount; i++)
        {
            Destroy(shieldPoint.GetChild(i).gameObject);
        }

        GameObject result = Instantiate(boosterData.boosters[number].prefab, shieldPoint);
        // Puts the booster at the shield point's own origin.
        result.transform.localPosition = Vector3.zero;
    }

    #endregion

    private void OnDestroy()
    {
        // Must use the same delegates registered in Start, or the listeners stay attached.
        this.RemoveEvent(EventID.OnSpearChange, A_ChangeSpear);
        this.RemoveEvent(EventID.OnHelmetChange, A_ChangeHelmet);
        this.RemoveEvent(EventID.OnBoosterChange, A_OnChangeBooster);
    }
}
