/*
 * Spear variant of the arrow whose hat check blocks on BlockSpear hats, with a gentler deflection
 * than the arrow's.
 */
using UnityEngine;

public class EnemySpearBullet : ArrowBullet
{

    protected override void BlockHat(Collider2D collision)
    {
        HatInfor hat = collision.GetComponent<HatInfor>();
        if(hat.type == HatType.BlockSpear)
        {
            // Only the vertical speed flips and shrinks to a fifth, so (10, -5) becomes (10, 1)
            // and the spear keeps its heading.
            r2.velocity = new Vector2(r2.velocity.x, -r2.velocity.y/5);
        }
        else
        {
            transform.SetParent(collision.transform);
            hat.TakeDamage(r2.velocity);
            gameObject.GetComponent<Collider2D>().enabled = false;
            Destroy(r2);
        }
    }
}
