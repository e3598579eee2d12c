/*
 * Handles a completed purchase by showing the configured coin amount in the main menu.
 */
using UnityEngine;

public class IAPBuy : MonoBehaviour
{
    public int coin;

    public void BuyCompleted()
    {
        int curCoin = PlayerState.ins.GetCoin();
        curCoin += coin;
        MainMenuManager.ins.SetCoinText(coin);
    }
}
