/*
 * Asset that holds the spear catalog, searched by each entry's number.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Spear", menuName = "Weapon/Spear")]
public class PlayerSpear : ScriptableObject
{
    public List<Spear> spears;
}
