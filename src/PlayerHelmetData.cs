/*
 * Holds one helmet's index and ItemState; PlayerState saves lists of these as JSON.
 */
using UnityEngine;

[System.Serializable]
public class PlayerHelmetData
{
    public int number;
    public ItemState state;
}
