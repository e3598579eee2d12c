/*
 * Spear-only version of the inventory display: Start applies the current spear index from
 * PlayerState, each spear change event re-applies it, and OnDestroy unsubscribes the stored
 * delegate.
 */
using DemoObserver;
using UnityEngine;

public class Inventory_2 : MonoBehaviour
{
    #region Public Variables

    public PlayerSpear spearData;

    public SpriteRenderer spear1;
    public SpriteRenderer spear2;

    #endregion

    #region Private Variables

    private int spearIndex;

    #endregion

    #region Bind Methods

    /// <summary>
    /// Kept so OnDestroy removes the same delegate instance that Start registered.
    /// </summary>
    System.Action<object> A_ChangeSpear;

    #endregion

    #region Game Methods

    void Start()
    {
        ChangeSpear();

        //bind
        A_ChangeSpear = param => ChangeSpear();

        this.RegisterListener(EventID.OnSpearChange, A_ChangeSpear);
    }

    #endregion

    #region Spear Methods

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

    private void OnDestroy()
    {
        this.RemoveEvent(EventID.OnSpearChange, A_ChangeSpear);
    }
}
