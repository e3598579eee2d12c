/*
 * Serializable spear entry: shop info, price, behavior type, and the three sprites PlayerBullet
 * puts on its renderers.
 */
using UnityEngine;

[System.Serializable]
public class Spear 
{
    public int number;
    public string spearName;
    public string description;
    public Sprite icon;
    public CostType costType;
    public int cost;
    public PlayerSpearType type;

    public Sprite spear1;
    public Sprite spear2;
    public Sprite spear3;
}
