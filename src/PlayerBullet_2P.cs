/*
 * Two-player spear projectile that steers along its velocity and resolves trigger hits in a fixed
 * order. Walls hide it. A heart gives health to one side, chosen by flight direction, and is
 * destroyed. Armor takes damage from the normalized velocity and hides the bullet. An entity has
 * the spear stuck in it and is pushed on a kill or when already dead.
 */
using UnityEngine;

public class PlayerBullet_2P : Bullet
{
    [SerializeField]
    private SpriteRenderer spear1;
    [SerializeField]
    private SpriteRenderer spear2;

    private void FixedUpdate()
    {
        if(r2 != null)
        {
            if (r2.velocity != Vector2.zero)
            {       
                transform.right = r2.velocity;
            }
        }   
    }

    public override void SetLayerMask(string mask1, string mask2)
    {
        // mask1 goes to spear2 and mask2 to spear1; the trigger logic in this class never reads
        // these layers.
        spear2.gameObject.layer = LayerMask.NameToLayer(mask1);
        spear1.gameObject.layer = LayerMask.NameToLayer(mask2);
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Wall")
        {
            gameObject.SetActive(false);
            return;
        } else if(collision.tag == "Heart")
        {

            // A positive x speed credits PlayerMode.Left, and a zero or negative one credits
            // Right; both the UI and GameController are updated.
            float xVelocity = r2.velocity.x;
            if (xVelocity > 0)
            {
                MultiPlayerUIManager.ins.AddHealth(PlayerMode.Left);
                GameController.ins.AddHealth(PlayerMode.Left);
            }
            else
            {
                MultiPlayerUIManager.ins.AddHealth(PlayerMode.Right);
                GameController.ins.AddHealth(PlayerMode.Right);
            }

            Destroy(collision.gameObject);
            return;
        }

    

        IArmor armor = collision.GetComponent<IArmor>();
        if(armor != null)
        {
            armor.TakeDamage(r2.velocity.normalized);
            gameObject.SetActive(false);
            return;
        }

        Entity e = collision.GetComponentInParent<Entity>();


        if (e != null)
        {
            if (!e.isDeath)
            {
                transform.SetParent(collision.transform);
                Destroy(r2);
                col.enabled = false;
                // Sticking and disabling physics happen before the damage, so the same body cannot
                // be hit twice.
                OnCollisionTarget(e, collision.gameObject.layer);
              
                if (e.isDeath)
                {
                    var r = e.gameObject.GetComponent<Rigidbody2D>();
                    r.isKinematic = false;
                    r.gravityScale = 0;
                    // Random.Range with int bounds gives -100 to 99, so a kill can push either way
                    // or not at all; for example, -50 gives a force of (-200, -20).
                    r.AddForceAtPosition(new Vector2(4, 0.4f) * Random.Range(-100, 100), effectPoint.position);
                }
            }
            else
            {
                transform.SetParent(collision.transform);
                Destroy(r2);
                var r = e.gameObject.GetComponent<Rigidbody2D>();
                r.isKinematic = false;
                r.gravityScale = 0;
                // A body that is already dead is always pushed toward +x, with a factor from 50 to
                // 99.
                r.AddForceAtPosition(new Vector2(4, 0.4f) * Random.Range(50, 100), effectPoint.position);
                col.enabled = false;
            }
        }
    }
}
