using UnityEngine;

/// <summary>
/// An enemy AI, as Enemy reaches it for ice slowing and thunder strikes on its armour.
/// </summary>
public interface IEnemy
{
    void SetSlow(int slowValue);
    void SetNormal(int slowValue);
    GameObject GetCurShield();
    GameObject GetCurHat();
}
