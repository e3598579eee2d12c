/*
 * Knife projectile that turns its up axis toward its velocity on each physics step; when it hits a
 * hat, it sticks to the hat and damages it.
 */
using UnityEngine;

public class KnifeBullet : ArrowBullet
{
    protected override void FixedUpdate()
    {
        if (r2 != null)
        {
            if (r2.velocity != Vector2.zero)
            {
                transform.up = r2.velocity;
            }
        }
    }

    protected override void BlockHat(Collider2D collision)
    {
        HatInfor hat = collision.GetComponent<HatInfor>();
        transform.SetParent(collision.transform);
        hat.TakeDamage(r2.velocity);
        gameObject.GetComponent<Collider2D>().enabled = false;
        // Removing the rigidbody freezes the knife in place, and FixedUpdate stops steering it.
        Destroy(r2);
    }


}
