/*
 * Holds one spear's index and ItemState; PlayerState saves lists of these as JSON.
 */
using UnityEngine;

[System.Serializable]
public class PlayerSpearData
{
    public int number;
    public ItemState state;
}
