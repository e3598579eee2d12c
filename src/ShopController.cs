/*
 * Builds and refreshes the shop's item rows and its tab buttons. Rows are ItemShop objects cloned
 * from the item prefab under this transform and kept in items. The spear, helmet and booster tabs
 * reuse that one pool, growing it when a list has more entries than there are rows and hiding
 * spare rows otherwise. Item details come from the catalogs in spear, helmet and booster,
 * ownership comes from PlayerState, and ItemShop calls back through the static ins after each
 * purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopController : MonoBehaviour
{
    public PlayerSpear spear;
    public PlayerHelmet helmet;
    public PlayerBooster booster;
    public GameObject item;
    /// <summary>
    /// Local copies read from PlayerState, reloaded before each redraw.
    /// </summary>
    public List<PlayerHelmetData> helmetData;
    public List<PlayerSpearData> spearData;
    public List<PlayerBoosterData> boosterData;
    List<GameObject> items;
    /// <summary>
    /// Set in Awake; if several ShopController objects exist, the last one to wake is kept.
    /// </summary>
    public static ShopController ins;
    public Image btnSpear, btnHelmet, btnBooster, btnMoreCoins;
    /// <summary>
    /// btn1 marks the selected tab and btn2 the others.
    /// </summary>
    public Sprite btn1, btn2;
    /// <summary>
    /// Shown only on the more-coins tab.
    /// </summary>
    public GameObject[] IAP_Products;

    private void Awake()
    {
        ins = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Every in-app purchase object starts hidden, and the shop opens on the spear list.
        foreach (var item in IAP_Products)
        {
            item.SetActive(false);
        }
        // Must exist before SetDefaults adds the first rows.
        items = new List<GameObject>();
        helmetData = PlayerState.ins.GetHelmetData();
        spearData = PlayerState.ins.GetSpearData();
        SetIAP(false);
        SetDefaults();
    }

    /// <summary>
    /// Creates the first set of spear rows: the equipped spear first, then unlocked ones, then
    /// locked ones, each group in stored order. Entry numbers index both the catalog and spearData,
    /// so each number must equal its entry's position. Calling this again adds a new set of rows
    /// instead of reusing the existing ones.
    /// </summary>
    public void SetDefaults()
    {
        spearData = PlayerState.ins.GetSpearData();
        var locks = new List<PlayerSpearData>();
        var unlocks = new List<PlayerSpearData>();
        PlayerSpearData equipped = null;
        foreach (var item in spearData)
        {
            if (item.state == ItemState.Lock)
            {
                locks.Add(item);
            }
            else if (item.state == ItemState.Unlock)
            {
                unlocks.Add(item);
            }
            else
            {
                // Any state that is not Lock or Unlock counts as the equipped entry. If none is
                // equipped, this stays null and the next line throws.
                equipped = item;
            }
        }

        // Each row is a new clone under this transform, kept in items so later redraws can reuse
        // it.
        GameObject _item = Instantiate(item, transform);
        _item.GetComponent<ItemShop>().SetSpearUp(spear.spears[equipped.number], spearData[equipped.number]);
        items.Add(_item);
        foreach (var item1 in unlocks)
        {
            GameObject _item1 = Instantiate(item, transform);
            _item1.GetComponent<ItemShop>().SetSpearUp(spear.spears[item1.number], spearData[item1.number]);
            items.Add(_item1);
        }
        foreach (var item1 in locks)
        {
            GameObject _item1 = Instantiate(item, transform);
            _item1.GetComponent<ItemShop>().SetSpearUp(spear.spears[item1.number], spearData[item1.number]);
            items.Add(_item1);
        }
    }

    /// <summary>
    /// Redraws the spear rows in the same equipped, unlocked, locked order, reusing pooled rows.
    /// With 4 rows and 6 spears, two rows are added; with 8 rows and 6 spears, all 8 are hidden and
    /// the first 6 refilled. A catalog exactly as long as the pool takes the second branch and adds
    /// nothing.
    /// </summary>
    public void SetItemSpearBuy()
    {
        spearData = PlayerState.ins.GetSpearData();
        var locks = new List<PlayerSpearData>();
        var unlocks = new List<PlayerSpearData>();
        PlayerSpearData equipped = null;
        foreach (var item in spearData)
        {
            if (item.state == ItemState.Lock)
            {
                locks.Add(item);
            }
            else if (item.state == ItemState.Unlock)
            {
                unlocks.Add(item);
            }
            else
            {
                equipped = item;
            }
        }
        if (spear.spears.Count < items.Count)
        {
            foreach (var item in items)
            {
                item.SetActive(false);
            }
            int count = 0;
            // count is the row slot; the equipped spear always takes slot 0.
            GameObject _item1 = items[count];
            _item1.GetComponent<ItemShop>().SetSpearUp(spear.spears[equipped.number], spearData[equipped.number]);
            _item1.SetActive(true);
            foreach (var item in unlocks)
            {
                count++;
                GameObject _item = items[count];
                _item.GetComponent<ItemShop>().SetSpearUp(spear.spears[item.number], spearData[item.number]);
                _item.SetActive(true);
            }
            foreach (var item in locks)
            {
                count++;
                GameObject _item = items[count];
                _item.GetComponent<ItemShop>().SetSpearUp(spear.spears[item.number], spearData[item.number]);
                _item.SetActive(true);
            }
        }
        else
        {
            int diff = spear.spears.Count - items.Count;
            for (int i = 0; i < diff; i++)
            {
                GameObject _item = Instantiate(item, transform);
                items.Add(_item);
            }
            foreach (var item in items)
            {
                item.SetActive(false);
            }
            int count = 0;
            GameObject _item1 = items[count];
            _item1.GetComponent<ItemShop>().SetSpearUp(spear.spears[equipped.number], spearData[equipped.number]);
            _item1.SetActive(true);
            foreach (var item in unlocks)
            {
                count++;
                GameObject _item = items[count];
                _item.GetComponent<ItemShop>().SetSpearUp(spear.spears[item.number], spearData[item.number]);
                _item.SetActive(true);
            }
            foreach (var item in locks)
            {
                count++;
                GameObject _item = items[count];
                _item.GetComponent<ItemShop>().SetSpearUp(spear.spears[item.number], spearData[item.number]);
                _item.SetActive(true);
            }

        }
    }

    /// <summary>
    /// Helmet version of SetItemSpearBuy, using helmet.hats and helmetData.
    /// </summary>
    public void SetItemHelmetBuy()
    {
        helmetData = PlayerState.ins.GetHelmetData();
        var locks = new List<PlayerHelmetData>();
        var unlocks = new List<PlayerHelmetData>();
        PlayerHelmetData equipped = null;
        foreach (var item in helmetData)
        {
            if (item.state == ItemState.Lock)
            {
                locks.Add(item);
            }
            else if (item.state == ItemState.Unlock)
            {
                unlocks.Add(item);
            }
            else
            {
                equipped = item;
            }
        }
        // The branch is chosen by comparing catalog size with pool size, as in the spear version.
        if (helmet.hats.Count < items.Count)
        {
            foreach (var item in items)
            {
                item.SetActive(false);
            }
            int count = 0;
            GameObject _item1 = items[count];
            _item1.GetComponent<ItemShop>().SetUpHelmet(helmet.hats[equipped.number], helmetData[equipped.number]);
            _item1.SetActive(true);
            foreach (var item in unlocks)
            {
                count++;
                GameObject _item = items[count];
                _item.GetComponent<ItemShop>().SetUpHelmet(helmet.hats[item.number], helmetData[item.number]);
                _item.SetActive(true);
            }
            foreach (var item in locks)
            {
                count++;
                GameObject _item = items[count];
                _item.GetComponent<ItemShop>().SetUpHelmet(helmet.hats[item.number], helmetData[item.number]);
                _item.SetActive(true);
            }

        }
        else
        {
            int diff = helmet.hats.Count - items.Count;
            for (int i = 0; i < diff; i++)
            {
                GameObject _item = Instantiate(item, transform);
                items.Add(_item);
            }
            int count = 0;
            GameObject _item1 = items[count];
            _item1.GetComponent<ItemShop>().SetUpHelmet(helmet.hats[equipped.number], helmetData[equipped.number]);
            _item1.SetActive(true);
            foreach (var item in unlocks)
            {
                count++;
                GameObject _item = items[count];
                _item.GetComponent<ItemShop>().SetUpHelmet(helmet.hats[item.number], helmetData[item.number]);
                _item.SetActive(true);
            }
            foreach (var item in locks)
            {
                count++;
                GameObject _item = items[count];
                _item.GetComponent<ItemShop>().SetUpHelmet(helmet.hats[item.number], helmetData[item.number]);
                _item.SetActive(true);
            }

        }
    }

    /// <summary>
    /// Shows or hides all in-app purchase objects together.
    /// </summary>
    void SetIAP(bool flag)
    {
        foreach (var item in IAP_Products)
        {
            item.SetActive(flag);
        }
    }

    void SetItemShop(bool flag)
    {
        foreach (var item in items)
        {
            item.SetActive(flag);
        }
    }
    /// <summary>
    /// Called by ItemShop after a spear purchase or equip, so the rows are redrawn from the newly
    /// saved data.
    /// </summary>
    public void SpearChange()
    {
        SetItemSpearBuy();
    }

    /// <summary>
    /// Switches to the coin-purchase tab: highlights its button, hides every item row and shows the
    /// products.
    /// </summary>
    public void ChangeToMoreCoins()
    {
        btnHelmet.sprite = btn2;
        btnSpear.sprite = btn2;
        btnBooster.sprite = btn2;
        btnMoreCoins.sprite = btn1;
        SetItemShop(false);
        SetIAP(true);
    }

    public void ChangeToHelmetShop()
    {
        helmetData = PlayerState.ins.GetHelmetData();
        btnHelmet.sprite = btn1;
        btnSpear.sprite = btn2;
        btnBooster.sprite = btn2;
        btnMoreCoins.sprite = btn2;
        SetIAP(false);
        SetItemHelmetBuy();
    }

    public void HelmetChange()
    {
        SetItemHelmetBuy();
    }

    /// <summary>
    /// Spear tab. Unlike the booster tab, its data is read inside SetItemSpearBuy.
    /// </summary>
    public void ChangeToSpearShop()
    {
        btnHelmet.sprite = btn2;
        btnSpear.sprite = btn1;
        btnBooster.sprite = btn2;
        btnMoreCoins.sprite = btn2;
        SetIAP(false);
        SetItemSpearBuy();
    }

    /// <summary>
    /// Boosters are not sorted by state. Each booster goes to the row whose position equals its
    /// number, so the numbers must run from 0 to count minus 1 without gaps.
    /// </summary>
    public void ChangeToBoosterShop()
    {
        boosterData = PlayerState.ins.GetPlayerBoosterData();
        btnHelmet.sprite = btn2;
        btnSpear.sprite = btn2;
        btnBooster.sprite = btn1;
        btnMoreCoins.sprite = btn2;
        SetIAP(false);

        // With fewer boosters than rows, every row is hidden first so rows past the last booster
        // stay hidden.
        if (booster.boosters.Count < items.Count)
        {
            foreach (var item in items)
            {
                item.SetActive(false);
            }
            foreach (var item in booster.boosters)
            {
                // Booster number 2, for example, goes to row 2 and uses boosterData[2].
                GameObject _item = items[item.number];
                _item.GetComponent<ItemShop>().SetUpBooster(item, boosterData[item.number]);
                _item.SetActive(true);
            }
        }
        else
        {
            // Clones extra rows until the pool is as long as the booster catalog, so every booster
            // number has a row.
            int diff = booster.boosters.Count - items.Count;
            for (int i = 0; i < diff; i++)
            {
                GameObject _item = Instantiate(item, transform);
                items.Add(_item);
            }
            foreach (var item in booster.boosters)
            {
                GameObject _item = items[item.number];
                _item.GetComponent<ItemShop>().SetUpBooster(item, boosterData[item.number]);
                _item.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Refreshes the booster rows in place after a purchase. It neither changes which rows are
    /// visible nor grows the pool, so ChangeToBoosterShop must have run first.
    /// </summary>
    public void BoosterChange()
    {
        boosterData = PlayerState.ins.GetPlayerBoosterData();
        foreach (var item in booster.boosters)
        {
            GameObject _item = items[item.number];
            _item.GetComponent<ItemShop>().SetUpBooster(item, boosterData[item.number]);
        }
    }

    public void RewardVideo()
    {
    }
}
