/*
 * Armor component whose only behaviour is returning its configured Armor value from GetName;
 * enabling, hits and breaking have no effect.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MetalShield : MonoBehaviour, IArmor
{
    public Armor shielName;
    private void OnEnable()
    {
       
    }

    public void TakeDamage(Vector2 dir)
    {
        
    }

    public void Broken(Vector2 dir)
    {
       
    }

    public Armor GetName()
    {
        return shielName;
    }
}
