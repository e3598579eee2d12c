/*
 * Arrow-style projectile that keeps its facing along its velocity and, on a trigger hit, branches
 * on what it struck. Armor is resolved first and ends the handling, walls deactivate the arrow,
 * apples get carried along, and people hit anywhere get the arrow stuck into them. Sticking works
 * by parenting to the struck collider, removing the rigidbody and disabling the collider, so the
 * arrow rides with that body part and cannot trigger again until SetPhysic restores physics.
 * Players are damaged through the base OnCollisionTarget and enemies through the local Damage; a
 * victim that ends up dead is knocked back with a random force at effectPoint.
 */
using UnityEngine;

public class ArrowBullet : Bullet
{
    protected virtual void FixedUpdate()
    {
        // A zero velocity has no direction, so facing is only updated while moving and the last
        // heading is kept otherwise.
        if(r2 != null && r2.velocity != Vector2.zero)
        {
            transform.right = r2.velocity;
        }
    }
    public override void SetPhysic(Rigidbody2D rb)
    {
        base.SetPhysic(rb);
        // The sprite stays hidden during flight and is switched back on when the arrow strikes a
        // body.
        if (sr != null)
            sr.enabled = false;
    }
    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        // Armor is checked before anything else and always returns, so an armor hit never reaches
        // the wall, apple or body checks below.
        if (collision.gameObject.layer.CompareTo(LayerMask.NameToLayer("Armor"))==0)
        {
            AudioManager.instance.PlayAudio(AudioType.HitArmor);
            IArmor armor = collision.GetComponent<IArmor>();
            switch (armor.GetName())
            {

                case Armor.EnergyShield:
                    armor.TakeDamage(r2.velocity);
                    gameObject.SetActive(false);
                    break;

                // The arrow keeps flying with its velocity reversed instead of stopping.
                case Armor.ReflativeShield:
                    armor.TakeDamage(r2.velocity);
                    r2.velocity = -r2.velocity;
                    break;

                case Armor.NormalHelmet:
                    BlockHat(collision);
                    break;

                // Coin helmets and unlisted armor only play the hit sound, and the arrow flies on.
                case Armor.CoinHelmet:
                    break;
                default: break;
            }
            return;
        }
        if (collision.tag.CompareTo("Wall") == 0)
        {
            gameObject.SetActive(false);
        }
        // The apple becomes a child of the arrow and travels with it; Bullet.OnDisable later
        // destroys such extra children.
        if(collision.tag == "Apple")
        {
            col.enabled = false;
            collision.transform.SetParent(transform);
        }
        // GetComponentInParent lets a hit on a child collider, such as the head or a leg, find the
        // owning Player.
        Player player = collision.GetComponentInParent<Player>();
        if (player != null)
        {
            if (!player.isDeath)
            {
                transform.SetParent(collision.transform);
                Destroy(r2);
                col.enabled = false;
                OnCollisionTarget(player, collision.gameObject.layer);


                // Checked again after damage: if this hit killed the player, the body is released
                // to physics with zero gravity and pushed at effectPoint. Random.Range with ints
                // excludes the max, so the multiplier is 100 to 199; for example, 150 gives a
                // force of (600, 60).
                if (player.isDeath)
                {
                    Rigidbody2D rb = player.gameObject.GetComponent<Rigidbody2D>();
                    rb.isKinematic = false;
                    rb.gravityScale = 0;
                    rb.AddForceAtPosition(new Vector2(4, 0.4f) * Random.Range(100, 200), effectPoint.position);

                }
                else
                {
                    player.bulletOnPlayer = gameObject;
                }
            }
            else
            {
                // Hitting an already dead player deals no damage; the arrow just sticks and gives
                // a weaker push of 50 to 99 times (4, 0.4).
                if (sr != null)
                    sr.enabled = true;
                transform.SetParent(collision.transform);
                Destroy(r2);
                Rigidbody2D rb = player.gameObject.GetComponent<Rigidbody2D>();
                rb.isKinematic = false;
                rb.gravityScale = 0;
                rb.AddForceAtPosition(new Vector2(4, 0.4f) * Random.Range(50, 100), effectPoint.position);
                col.enabled = false;
        
            }

        }
        else
        {
            Enemy enemy = collision.GetComponentInParent<Enemy>();
            if (enemy != null)
            {
                if (!enemy.isDeath)
                {
                    transform.SetParent(collision.transform);
                    Destroy(r2);
                    col.enabled = false;
                    // Unlike the player branch, damage goes through Damage, which plays no hit
                    // sound and has no isOnPlayer once-only guard.
                    Damage(enemy, collision.gameObject.layer);
                    if (enemy.isDeath)
                    {
                        Rigidbody2D rb = enemy.gameObject.GetComponent<Rigidbody2D>();
                        rb.isKinematic = false;
                        rb.gravityScale = 0;
                        rb.AddForceAtPosition(new Vector2(4, 0.4f) * Random.Range(100, 200), effectPoint.position);
                    }

                }
                else
                {
                    if (sr != null)
                        sr.enabled = true;
                    transform.SetParent(collision.transform);
                    Destroy(r2);
                    Rigidbody2D rb = enemy.gameObject.GetComponent<Rigidbody2D>();
                    rb.isKinematic = false;
                    rb.gravityScale = 0;
                    rb.AddForceAtPosition(new Vector2(4, 0.4f) * Random.Range(50, 100), effectPoint.position);
                    col.enabled = false;
                }

            }
        }
    }

    void Damage(Enemy enemy, int layer)
    {
        if (sr != null)
            sr.enabled = true;
        GameObject effect = EffectFactory.instance.GetObjectInPos(EffectPrefabType.Blood, effectPoint.position);
        effect.GetComponent<ParticleSystem>().Play();
        // Only the Head, Body and Leg layers deal damage; any other layer still shows blood.
        if (layer == LayerMask.NameToLayer("Head"))
        {
            enemy.DamageFromEnemy(BodyType.Head);
           
        }
        else if (layer == LayerMask.NameToLayer("Body"))
        {
            enemy.DamageFromEnemy(BodyType.Body);
        }
        else if (layer == LayerMask.NameToLayer("Leg"))
        {
            enemy.DamageFromEnemy(BodyType.Leg);
        }
    }

    protected virtual void BlockHat(Collider2D collision)
    {
        HatInfor hat = collision.GetComponent<HatInfor>();
        // A collider without HatInfor leaves the arrow flying unchanged.
        if (hat != null)
        {
            if (hat.type == HatType.BlockArrow)
            {
                // Bounces back: x is reversed and the vertical speed is reversed and cut to a
                // fifth, so (10, -5) becomes (-10, 1). The collider is disabled so the hat does
                // not trigger it again.
                r2.velocity = new Vector2(-r2.velocity.x, -r2.velocity.y/5);
                col.enabled = false;
            }
            else
            {
                transform.SetParent(collision.transform);
                hat.TakeDamage(r2.velocity);
                col.enabled = false;
                Destroy(r2);
            }
        }
    }

}
