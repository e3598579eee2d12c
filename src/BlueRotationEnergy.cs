/*
 * Armor component that only returns its configured Armor value from GetName; its TakeDamage and
 * Broken do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BlueRotationEnergy : MonoBehaviour, IArmor
{
    public Armor shieldName;

    public void Broken(Vector2 dir)
    {
        
    }

    public Armor GetName()
    {
        return shieldName;
    }

    public void TakeDamage(Vector2 dir)
    {
    }
}
