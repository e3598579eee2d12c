/*
 * Base projectile shared by pooled shots. SetPhysic readies a reused object for flight,
 * OnCollisionTarget applies damage to an Entity by body part with blood and headshot effects, and
 * disabling the object hands it back to WeaponFactory's pool. Subclasses override the trigger
 * handling and SetPhysic.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public Rigidbody2D r2;
    public SpriteRenderer sr;
    public bool isOnPlayer;
    private bool check;
    public Transform effectPoint;
    protected Collider2D col;

    private void Awake()
    {
        col = GetComponent<Collider2D>();
    }
    /// <summary>
    /// Reuses the given rigidbody or adds one, then resets isOnPlayer and the collider, so it must
    /// run before each launch of a pooled bullet.
    /// </summary>
    public virtual void SetPhysic( Rigidbody2D rb)
    {
        r2 = rb;
        if (r2 != null)
        {
            r2.bodyType = RigidbodyType2D.Dynamic;
        }
        else
        {
            r2 = gameObject.AddComponent<Rigidbody2D>();
        }
        r2.bodyType = RigidbodyType2D.Dynamic;
        this.isOnPlayer = false;
        col.enabled = true;
    }
    public virtual void SetLayerMask(string mask, string mask2)
    {
    }

  
    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {

    }

    protected virtual void OnCollisionTarget(Entity e, int layer)
    {
        AudioManager.instance.PlayAudio(AudioType.HitHuman);
        if (sr != null)
            sr.enabled = true;
        ShowEffect();
        // isOnPlayer lets one flight deal damage only once, even if this runs again before
        // SetPhysic resets it.
        if (!isOnPlayer)
        {
            this.isOnPlayer = true;
            if (layer == LayerMask.NameToLayer("Head"))
            {
                e.TakeDamage(BodyType.Head);
                EffectFactory.instance.GetObjectInPos(EffectPrefabType.HeadShot, effectPoint.position);
            }
            else if (layer == LayerMask.NameToLayer("Body"))
            {
                e.TakeDamage(BodyType.Body);
            }
            else if (layer == LayerMask.NameToLayer("Leg"))
            {
                e.TakeDamage(BodyType.Leg);
            }
        }
    }

    protected void ShowEffect()
    {
        GameObject effect = EffectFactory.instance.GetObjectInPos(EffectPrefabType.Blood, effectPoint.position);
        effect.GetComponent<ParticleSystem>().Play();
    }

    private void OnDisable()
    {
        // Children at indices 0 and 1 are kept; any later children, such as an apple picked up in
        // flight, are destroyed before pooling.
        for (int i = 2; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
        // While the application is paused, disabling does not return the object to the pool.
        if (!this.check)
        {

            WeaponFactory.instance.ReturnPool(this.gameObject, 0);
        }

    }

    void OnApplicationPause(bool pause)
    {
        check = pause;
    }


}
