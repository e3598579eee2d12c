/*
 * Serializable data for one helmet: its shop info, its block count, its price and its hat type.
 */
using UnityEngine;

[System.Serializable]
public class Helmet
{
    public int number;
    public Sprite helmetImage;
    public string helmetName;
    public string description;
    public int blockCount;
    public CostType costType;
    public int cost;
    public HatType type;
}
