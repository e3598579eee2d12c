/*
 * Asset that holds the helmet catalog, searched by each entry's number.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Helmet", menuName = "Weapon/Helmet")]
public class PlayerHelmet : ScriptableObject
{
    public List<Helmet> hats;
}
