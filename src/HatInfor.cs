/*
 * Hat armor whose health refills on enable or through SetHealth. Each hit costs one point, and at
 * zero the hat detaches from its parent and becomes a dynamic Rigidbody2D thrown by the hit.
 * Touching a Wall trigger deactivates it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HatInfor : MonoBehaviour , IArmor
{
    public Armor hatName;

    public HatType type;

    private int health;
    public int maxHealth;

    public Rigidbody2D r2;

    public void TakeDamage(Vector2 direction)
    {
        health--;

        if (health <= 0)
        {
            Broken(direction);
        }
    }

    private void OnEnable()
    {
        health = maxHealth;
        transform.localPosition = new Vector3(0, 0, 0);
    }

    public void SetHealth(int a)
    {
        maxHealth = a;
        health = maxHealth;
    }
    public void Broken(Vector2 direction)
    {
        transform.parent = null;
        r2.isKinematic = false;
        // The y component is flipped, so a hit travelling downward throws the hat upward; the
        // force is the direction times 20.
        r2.AddForce(new Vector2(direction.x,- direction.y) *20);
        r2.rotation = 30;

    }

    public Armor GetName()
    {
        return hatName;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Wall")
        {
            gameObject.SetActive(false);
        }
    }


}
