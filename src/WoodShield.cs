/*
 * Wooden shield whose sprite tracks damage: health and sprite 0 return on enable, and the final
 * hit deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class WoodShield : MonoBehaviour, IArmor
{
    public int maxHealth;
    int curHealth;

    public List<Sprite> listSprite;

    public SpriteRenderer curSprite;

    public Armor shielName;

    int dem;
    
    void OnEnable()
    {
        curHealth = maxHealth;
        dem = 0;
        curSprite.sprite = listSprite[0];
    }

    public void TakeDamage(Vector2 dir)
    {
        curHealth--;
        dem++;
        if (curHealth <= 0)
        {
            Broken(dir);
        }
        else
        {
            // dem equals hits taken, so listSprite needs maxHealth sprites: with maxHealth 3, hits
            // one and two show sprites 1 and 2, and hit three breaks it.
            curSprite.sprite = listSprite[dem];
        }
    }

    public void Broken(Vector2 dir)
    {
        gameObject.SetActive(false);
    }

    public Armor GetName()
    {
        return shielName;
    }
}
