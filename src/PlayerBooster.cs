/*
 * Asset that holds the booster catalog, with entries kept in list order.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Booster", menuName = "Weapon/Booster")]
public class PlayerBooster : ScriptableObject
{
    public List<Booster> boosters;
}
