/*
 * Drives one shop row that can show a spear, a helmet or a booster, and handles that row's buy or
 * equip button. A SetUp method copies the item's picture, texts, price and number into fields and
 * the UI, records the kind of shop in stateShop, then calls ShowButton to draw the price and
 * ShowItemState to choose the button look. Buy later dispatches on stateShop. A successful
 * purchase or equip makes the chosen entry Equip and demotes the previous one to Unlock, saves the
 * list through PlayerState, informs WeaponManager, asks ShopController to redraw all rows and
 * posts a change event.
 */
using DemoObserver;
using UnityEngine;
using UnityEngine.UI;

public class ItemShop : MonoBehaviour
{
    public Image icon;
    public Image iconCost;
    /// <summary>
    /// Cost icons are indexed by CostType in ShowButton: 0 Coin, 1 BestScore, 2 Apple, 3 HeadShot,
    /// 4 WatchVideo. At least five sprites are needed.
    /// </summary>
    public Sprite[] costs;
    public Text itemName, description, costText, btnText;
    public Button btnBuy;
    /// <summary>
    /// Button backgrounds: index 0 for a locked item, index 1 for an unlocked item shown with the
    /// Equip label.
    /// </summary>
    public Sprite[] btns;
    private int cost;
    /// <summary>
    /// The item's number. It is matched against each stored entry's number when equipping and
    /// passed to the WeaponManager and PlayerState index setters.
    /// </summary>
    private int index;
    private ItemState itemState;
    private CostType costType;
    /// <summary>
    /// 0 means spear, 1 helmet, 2 booster. The SetUp methods set it and Buy reads it to choose the
    /// purchase routine.
    /// </summary>
    private int stateShop;
    /// <summary>
    /// spearType is set only by SetSpearUp and hatType only by SetUpHelmet. A reused row keeps
    /// older values in the field its current item does not set.
    /// </summary>
    private PlayerSpearType spearType;
    private HatType hatType;

    /// <summary>
    /// Fills the row for a spear. The catalog entry supplies the icon, texts, price and number, and
    /// data supplies the player's ownership state. The icon is drawn at half size and tilted 35
    /// degrees about z.
    /// </summary>
    public void SetSpearUp(Spear spear, PlayerSpearData data)
    {
        stateShop = 0;
        icon.sprite = spear.icon;
        icon.SetNativeSize();
        icon.rectTransform.localScale = new Vector3(0.5f, 0.5f, 1);
        // The rotation is written every time because ShopController reuses the same rows for
        // helmets and boosters, which set it back to zero.
        icon.rectTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, 35));
        itemName.text = spear.spearName;
        index = spear.number;
        description.text = spear.description;
        this.itemState = data.state;
        this.costType = spear.costType;
        this.cost = spear.cost;
        this.spearType = spear.type;
        ShowButton(costType);
        ShowItemState(this.itemState);
    }

    /// <summary>
    /// Helmet counterpart of SetSpearUp, drawn at half size with no tilt.
    /// </summary>
    public void SetUpHelmet(Helmet hat, PlayerHelmetData data)
    {
        stateShop = 1;
        icon.sprite = hat.helmetImage;
        icon.SetNativeSize();
        icon.rectTransform.localScale = new Vector3(0.5f, 0.5f, 1);
        // Clears any tilt left over from when this row showed a spear.
        icon.rectTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        itemName.text = hat.helmetName;
        description.text = hat.description;
        this.costType = hat.costType;
        this.cost = hat.cost;
        index = hat.number;
        this.itemState = data.state;
        this.hatType = hat.type;
        ShowButton(costType);
        ShowItemState(this.itemState);
    }

    /// <summary>
    /// Booster version. The icon is scaled to 0.4, and neither spearType nor hatType is changed.
    /// </summary>
    public void SetUpBooster(Booster booster, PlayerBoosterData data)
    {
        this.stateShop = 2;
        this.icon.sprite = booster.icon;
        this.icon.SetNativeSize();
        this.icon.rectTransform.localScale = new Vector3(0.4f, 0.4f, 1);
        this.icon.rectTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        this.itemName.text = booster.boosterName;
        this.description.text = booster.description;
        this.costType = booster.costType;
        this.cost = booster.cost;
        this.index = booster.number;
        this.itemState = data.state;
        ShowButton(this.costType);
        ShowItemState(this.itemState);
    }
    /// <summary>
    /// Chooses the button look from the ownership state. Unlock shows an Equip button, and Lock
    /// shows the plain buy button with the price icon. Equip hides both the button and the price,
    /// so Buy cannot be pressed for the item already in use.
    /// </summary>
    void ShowItemState(ItemState state)
    {
        switch (state)
        {
            case ItemState.Unlock:
                btnText.gameObject.SetActive(true);
                btnText.text = "Equip";
                btnBuy.gameObject.SetActive(true);
                btnBuy.image.sprite = btns[1];
                iconCost.gameObject.SetActive(false);
                break;
            case ItemState.Lock:
                // The label is hidden, so a locked item shows only the price sprite and cost text.
                btnText.gameObject.SetActive(false);
                btnBuy.gameObject.SetActive(true);
                btnBuy.image.sprite = btns[0];
                iconCost.gameObject.SetActive(true);
                break;
            case ItemState.Equip:
                // btnText is left untouched here because the whole button is hidden. The label is
                // set again when the row next shows an unlocked item.
                btnBuy.gameObject.SetActive(false);
                iconCost.gameObject.SetActive(false);
                break;
        }
    }
    /// <summary>
    /// Sets the currency icon and the price text. A CostType not listed here changes neither.
    /// </summary>
    void ShowButton(CostType type)
    {
        switch (type)
        {
            case CostType.Coin:
                iconCost.sprite = costs[0];
                // Concatenating with string.Empty turns the int into text; a cost of 150 gives
                // "150".
                costText.text = cost + string.Empty;
                break;
            case CostType.BestScore:
                iconCost.sprite = costs[1];
                costText.text = cost + string.Empty;
                break;
            case CostType.Apple:
                iconCost.sprite = costs[2];
                costText.text = cost + string.Empty;
                break;
            case CostType.HeadShot:
                iconCost.sprite = costs[3];
                costText.text = cost + string.Empty;
                break;
            case CostType.WatchVideo:
                iconCost.sprite = costs[4];
                // Video prices show progress instead of a plain number. With 1 video watched and a
                // cost of 3, the label reads "1 / 3".
                costText.text = PlayerState.ins.GetVideo() + " / " + cost;
                break;
        }
    }

    /// <summary>
    /// Button handler. Any stateShop value other than 0, 1 or 2 does nothing.
    /// </summary>
    public void Buy()
    {
        switch (stateShop)
        {
            case 0:
                BuySpear();
                break;
            case 1:
                BuyHelmet();
                break;
            case 2:
                BuyBooster();
                break;
        }
    }

    /// <summary>
    /// Buys or equips the spear in this row. When the spear is locked, the price is checked against
    /// the matching currency; if the balance covers it, the price is paid and the spear is
    /// equipped. An unlocked spear is equipped for free, and an equipped one does nothing. If the
    /// balance is short nothing changes, except for video prices, which offer a rewarded ad
    /// instead.
    /// </summary>
    void BuySpear()
    {
        var state = PlayerState.ins;
        if (this.itemState == ItemState.Lock)
        {
            // The entries of this list are edited in place and then handed back to
            // UpdateSpearData.
            var data = state.GetSpearData();
            switch (costType)
            {
                case CostType.Coin:
                    var coin = PlayerState.ins.GetCoin();
                    if (coin >= cost)
                    {
                        // Coins are charged by passing the negative price to MainMenuManager
                        // rather than through PlayerState here; a cost of 200 passes -200.
                        MainMenuManager.ins.SetCoinText(-cost);
                        // Any entry marked Equip is demoted to Unlock, and the entry whose number
                        // matches index becomes Equip. The match test runs second, so it wins even
                        // for an entry that was Equip.
                        foreach (var item in data)
                        {
                            if (item.state == ItemState.Equip)
                            {
                                item.state = ItemState.Unlock;
                            }
                            if (item.number == index)
                            {
                                item.state = ItemState.Equip;
                            }
                        }
                        // SetBullet takes the spear's type while the index setters take its
                        // number; both identify the same spear.
                        state.SetBullet(spearType);
                        PlayerState.ins.UpdateSpearData(data);
                        PlayerState.ins.SetCurSpearIndex(index);
                        WeaponManager.ins.SetSpear(index);
                        // Must come after UpdateSpearData, because SpearChange rereads the saved
                        // spear list and redraws every row from it, including this one.
                        ShopController.ins.SpearChange();
                        this.PostEvent(EventID.OnSpearChange);
                    }
                    break;
                // Best score works as a threshold, not a currency, so nothing is subtracted. With
                // a best of 500 and a cost of 300, the spear unlocks and the best stays 500.
                case CostType.BestScore:
                    int bestScore = PlayerState.ins.GetBestScore();
                    if (bestScore >= cost)
                    {
                        foreach (var item in data)
                        {
                            if (item.state == ItemState.Equip)
                            {
                                item.state = ItemState.Unlock;
                            }
                            if (item.number == index)
                            {
                                item.state = ItemState.Equip;
                            }
                        }
                        state.SetBullet(spearType);
                        PlayerState.ins.UpdateSpearData(data);
                        PlayerState.ins.SetCurSpearIndex(index);
                        WeaponManager.ins.SetSpear(index);
                        ShopController.ins.SpearChange();
                        this.PostEvent(EventID.OnSpearChange);
                    }
                    break;
                case CostType.Apple:
                    int apple = PlayerState.ins.GetApple();
                    if (apple >= cost)
                    {
                        // Unlike coins, the new absolute total goes to both setters. With 10
                        // apples and a cost of 4, both store and show 6.
                        PlayerState.ins.SetApple(apple - cost);
                        MainMenuManager.ins.SetAppleText(apple - cost);

                        foreach (var item in data)
                        {
                            if (item.state == ItemState.Equip)
                            {
                                item.state = ItemState.Unlock;
                            }
                            if (item.number == index)
                            {
                                item.state = ItemState.Equip;
                            }
                        }
                        state.SetBullet(spearType);
                        PlayerState.ins.UpdateSpearData(data);
                        PlayerState.ins.SetCurSpearIndex(index);
                        WeaponManager.ins.SetSpear(index);
                        ShopController.ins.SpearChange();
                        this.PostEvent(EventID.OnSpearChange);
                    }
                    break;
                case CostType.WatchVideo:
                    int video = state.GetVideo();
                    if (video >= cost)
                    {
                        // Watched videos are spent like a currency. With 3 watched and a cost of
                        // 3, the count drops to 0 for the next video-priced item.
                        state.SetVideo(video - cost);
                        foreach (var item in data)
                        {
                            if (item.state == ItemState.Equip)
                            {
                                item.state = ItemState.Unlock;
                            }
                            if (item.number == index)
                            {
                                item.state = ItemState.Equip;
                            }
                        }
                        state.SetBullet(spearType);
                        PlayerState.ins.UpdateSpearData(data);
                        PlayerState.ins.SetCurSpearIndex(index);
                        WeaponManager.ins.SetSpear(index);
                        ShopController.ins.SpearChange();
                        this.PostEvent(EventID.OnSpearChange);
                    }
                    else
                    {
                        // When too few videos have been watched, a rewarded ad is offered, and
                        // only a successful view adds one to the counter. The spear stays locked;
                        // the unchanged data is saved and the spear rows are redrawn so the
                        // "watched / cost" label shows the new count. The callback uses the state
                        // and data captured here.
                        ManagerAds.Ins.ShowRewardedVideo(success =>
                        {
                            if (success)
                            {
                                PlayerState.ins.AddVideo(1);
                                state.UpdateSpearData(data);
                                ShopController.ins.SpearChange();
                            }
                        });
                    }
                    break;
                case CostType.HeadShot:
                    int head = state.GetHeadShot();
                    if (head >= cost)
                    {
                        // Head shots are spent, and the menu label gets the new total. With 12
                        // head shots and a cost of 5, 7 remain.
                        state.SetHeadShot(head - cost);
                        MainMenuManager.ins.SetHeadShotText(head - cost);
                        foreach (var item in data)
                        {
                            if (item.state == ItemState.Equip)
                            {
                                item.state = ItemState.Unlock;
                            }
                            if (item.number == index)
                            {
                                item.state = ItemState.Equip;
                            }
                        }
                        state.SetBullet(spearType);
                        PlayerState.ins.UpdateSpearData(data);
                        PlayerState.ins.SetCurSpearIndex(index);
                        WeaponManager.ins.SetSpear(index);
                        ShopController.ins.SpearChange();
                        this.PostEvent(EventID.OnSpearChange);
                    }
                    break;
            }
        }
        else if (this.itemState == ItemState.Unlock)
        {
            // An owned spear costs nothing; the same demote-then-promote pass makes it the
            // equipped one.
            var data = state.GetSpearData();
            foreach (var item in data)
            {
                if (item.state == ItemState.Equip)
                {
                    item.state = ItemState.Unlock;
                }
                if (item.number == index)
                {
                    item.state = ItemState.Equip;
                }
            }
            state.SetBullet(spearType);
            state.UpdateSpearData(data);
            state.SetCurSpearIndex(index);
            WeaponManager.ins.SetSpear(index);
            ShopController.ins.SpearChange();
            this.PostEvent(EventID.OnSpearChange);
        }
    }

    /// <summary>
    /// Helmet counterpart of BuySpear, with the same cost rules and ad fallback. It stores the
    /// helmet through SetHelmet and SetCurHelmetIndex and redraws the rows through HelmetChange.
    /// </summary>
    void BuyHelmet()
    {
        var state = PlayerState.ins;
        if (this.itemState == ItemState.Lock)
        {
            var data = state.GetHelmetData();
            switch (costType)
            {
                case CostType.Coin:
                    var coin = PlayerState.ins.GetCoin();
                    if (coin >= cost)
                    {
                        MainMenuManager.ins.SetCoinText(-cost);
                        foreach (var item in data)
                        {
                            if (item.state == ItemState.Equip)
                            {
                                item.state = ItemState.Unlock;
                            }
                            if (item.number == index)
                            {
                                item.state = ItemState.Equip;
                            }
                        }
                        state.SetHelmet(hatType);
                        // Here WeaponManager is told before the data is saved. HelmetChange still
                        // comes after UpdateHelmetData because it rereads that data.
                        WeaponManager.ins.SetHelmet(index);
                        PlayerState.ins.UpdateHelmetData(data);
                        PlayerState.ins.SetCurHelmetIndex(index);
                        ShopController.ins.HelmetChange();
                        this.PostEvent(EventID.OnHelmetChange);
                    }
                    break;
                case CostType.BestScore:
                    int bestScore = PlayerState.ins.GetBestScore();
                    if (bestScore >= cost)
                    {
                        foreach (var item in data)
                        {
                            if (item.state == ItemState.Equip)
                            {
                                item.state = ItemState.Unlock;
                            }
                            if (item.number == index)
                            {
                                item.state = ItemState.Equip;
                            }
                        }
                        state.SetHelmet(hatType);
                        WeaponManager.ins.SetHelmet(index);
                        PlayerState.ins.UpdateHelmetData(data);
                        PlayerState.ins.SetCurHelmetIndex(index);
                        ShopController.ins.HelmetChange();
                        this.PostEvent(EventID.OnHelmetChange);
                    }
                    break;
                case CostType.Apple:
                    int apple = PlayerState.ins.GetApple();
                    if (apple >= cost)
                    {
                        PlayerState.ins.SetApple(apple - cost);
                        MainMenuManager.ins.SetAppleText(apple - cost);

                        foreach (var item in data)
                        {
                            if (item.state == ItemState.Equip)
                            {
                                item.state = ItemState.Unlock;
                            }
                            if (item.number == index)
                            {
                                item.state = ItemState.Equip;
                            }
                        }
                        state.SetHelmet(hatType);
                        WeaponManager.ins.SetHelmet(index);
                        PlayerState.ins.UpdateHelmetData(data);
                        PlayerState.ins.SetCurHelmetIndex(index);
                        ShopController.ins.HelmetChange();
                        this.PostEvent(EventID.OnHelmetChange);
                    }
                    break;
                case CostType.WatchVideo:
                    int video = PlayerState.ins.GetVideo();
                    if (video >= cost)
                    {
                        PlayerState.ins.SetVideo(video - cost);
                        foreach (var item in data)
                        {
                            if (item.state == ItemState.Equip)
                            {
                                item.state = ItemState.Unlock;
                            }
                            if (item.number == index)
                            {
                                item.state = ItemState.Equip;
                            }
                        }
                        state.SetHelmet(hatType);
                        WeaponManager.ins.SetHelmet(index);
                        PlayerState.ins.UpdateHelmetData(data);
                        PlayerState.ins.SetCurHelmetIndex(index);
                        ShopController.ins.HelmetChange();
                        this.PostEvent(EventID.OnHelmetChange);
                    }
                    else
                    {
                        // Same ad fallback as for spears. A successful view adds one watched video
                        // and redraws the helmet rows.
                        ManagerAds.Ins.ShowRewardedVideo(success =>
                        {
                            if (success)
                            {
                                PlayerState.ins.AddVideo(1);
                                state.UpdateHelmetData(data);
                                ShopController.ins.HelmetChange();
                            }
                        });
                    }
                    break;
                case CostType.HeadShot:
                    int head = PlayerState.ins.GetHeadShot();
                    if (head >= cost)
                    {
                        PlayerState.ins.SetHeadShot(head - cost);
                        MainMenuManager.ins.SetHeadShotText(head - cost);
                        foreach (var item in data)
                        {
                            if (item.state == ItemState.Equip)
                            {
                                item.state = ItemState.Unlock;
                            }
                            if (item.number == index)
                            {
                                item.state = ItemState.Equip;
                            }
                        }
                        state.SetHelmet(hatType);
                        WeaponManager.ins.SetHelmet(index);
                        PlayerState.ins.UpdateHelmetData(data);
                        PlayerState.ins.SetCurHelmetIndex(index);
                        ShopController.ins.HelmetChange();
                        this.PostEvent(EventID.OnHelmetChange);
                    }
                    break;
            }
        }
        else if (this.itemState == ItemState.Unlock)
        {
            var data = state.GetHelmetData();
            foreach (var item in data)
            {
                if (item.state == ItemState.Equip)
                {
                    item.state = ItemState.Unlock;
                }
                if (item.number == index)
                {
                    item.state = ItemState.Equip;
                }
            }
            state.SetHelmet(hatType);
            WeaponManager.ins.SetHelmet(index);
            state.UpdateHelmetData(data);
            state.SetCurHelmetIndex(index);
            ShopController.ins.HelmetChange();
            this.PostEvent(EventID.OnHelmetChange);
        }
    }

    /// <summary>
    /// Boosters are paid only in coins, since costType is not read here. A locked booster is bought
    /// whenever coins cover the price, and an unlocked one is equipped for free.
    /// </summary>
    void BuyBooster()
    {
        var state = PlayerState.ins;
        if (this.itemState == ItemState.Lock)
        {
            int coin = state.GetCoin();
            if (coin >= cost)
            {
                MainMenuManager.ins.SetCoinText(-cost);
                var datas = state.GetPlayerBoosterData();
                foreach (var item in datas)
                {
                    if (item.state == ItemState.Equip)
                    {
                        item.state = ItemState.Unlock;
                    }
                    if (item.number == index)
                    {
                        item.state = ItemState.Equip;
                    }
                }
                // Saved before BoosterChange, which rereads the booster list to refresh each row.
                state.UpdateBoosterData(datas);
                state.SetCurBoosterIndex(index);
                WeaponManager.ins.SetBooster(index);
                ShopController.ins.BoosterChange();
                this.PostEvent(EventID.OnBoosterChange);
            }
        }
        else if (this.itemState == ItemState.Unlock)
        {
            // Same demote-then-promote pass as in the spear and helmet routines.
            var datas = state.GetPlayerBoosterData();
            foreach (var item in datas)
            {
                if (item.state == ItemState.Equip)
                {
                    item.state = ItemState.Unlock;
                }
                if (item.number == index)
                {
                    item.state = ItemState.Equip;
                }
            }
            state.UpdateBoosterData(datas);
            state.SetCurBoosterIndex(index);
            WeaponManager.ins.SetBooster(index);
            ShopController.ins.BoosterChange();
            this.PostEvent(EventID.OnBoosterChange);
        }
    }
}
