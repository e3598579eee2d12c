/*
 * Holds one booster's index and ItemState; PlayerState saves lists of these as JSON.
 */
using UnityEngine;

[System.Serializable]
public class PlayerBoosterData
{
    public int number;
    public ItemState state;
}
