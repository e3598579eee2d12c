/*
 * Serializable data for one booster: its shop info, its price, and the prefab it spawns.
 */
using UnityEngine;

[System.Serializable]
public class Booster
{
    public int number;
    public Sprite icon;
    public string boosterName;
    public string description;
    public CostType costType;
    public int cost;
    public GameObject prefab;
}
