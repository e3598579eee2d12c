/*
 * Sphere armor that refills health on enable, loses one point and plays the Attacked trigger per
 * hit, and deactivates itself at zero health or below.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RedSpere :MonoBehaviour,IArmor
{

    public Armor shieldName;

    public int health;
    public int maxHealth;

    public Animator anim;

    public bool isBow;

    public void Broken(Vector2 dir)
    {
        gameObject.SetActive(false);
    }


    private void OnEnable()
    {
        health = maxHealth;
    }

    public Armor GetName()
    {
        return shieldName;
    }

    public void TakeDamage(Vector2 dir)
    {
        health--;
        if (!isBow)
        {
            dir = dir.normalized;
            // Turns the sphere to face against the hit; a negative localScale.x flips that facing
            // for mirrored objects.
            transform.right = -dir * transform.localScale.x;
        }
        anim.SetTrigger("Attacked");

        if (health <= 0)
        {
            Broken(dir);
        }
    }

}
