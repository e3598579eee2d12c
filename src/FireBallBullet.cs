/*
 * Fireball variant that faces opposite its velocity. On touching any trigger it plays a small
 * explosion at its position and deactivates, skipping the arrow's armor and body handling.
 */
using UnityEngine;

public class FireBallBullet : ArrowBullet
{
    protected override void FixedUpdate()
    {
        if (r2 != null && r2.velocity != Vector2.zero)
        {
            transform.right = -r2.velocity;
        }
    }
    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag.CompareTo("Wall") == 0)
        {
            gameObject.SetActive(false);
        }
        GameObject effect = EffectFactory.instance.GetObjectInPos(EffectPrefabType.SmallEXp, transform.position);
        effect.GetComponent<ParticleSystem>().Play();
        gameObject.SetActive(false);
    }
}
