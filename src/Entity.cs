/*
 * Tracks two hit pools for a 2D target and reports its death to subscribers. TakeDamage(BodyType)
 * sends head hits to aboveHealth and body or leg hits to belowHealth. When the pool that was hit
 * reaches zero, Dead plays the death sound, sets isDeath and invokes every callback added through
 * RegisterAction. SetHealth must run first to fill both pools and clear isDeath.
 */
using System;
using UnityEngine;

public class Entity : MonoBehaviour, IHealth
{
    /// <summary>
    /// Lowered only by head hits, one point per hit.
    /// </summary>
    public int aboveHealth;
    /// <summary>
    /// Body and leg hits share this pool. With 3 points, any mix of two body or leg hits is
    /// survived and the third calls Dead.
    /// </summary>
    public int belowHealth;
    public bool isDeath;
    public GameObject thanh;
    public Action OnDead;
    public float timeDestroyThanh;

    public void SetHealth(int ab, int below)
    {
        this.aboveHealth = ab;
        this.belowHealth = below;
        isDeath = false;
    }

    public void TakeDamage(Vector3 direction)
    {
    }

    public void RegisterAction(Action ac)
    {
        OnDead += ac;
    }

    public virtual void TakeDamage(BodyType type)
    {
        switch (type)
        {
            case BodyType.Head:
                DamageHead();
                break;
            case BodyType.Body:
                DamageBody();
                break;
            case BodyType.Leg:
                DamageLeg();
                break;
            default:
                break;
        }
    }

    public void AddForce(Vector3 direction)
    {
    }

    public void AddHat(GameObject hat)
    {
    }

    public void AddShield(GameObject shield)
    {
    }

    public virtual void DamageBody()
    {
        belowHealth--;
        if (belowHealth <= 0)
        {
            Dead();
        }
    }

    public virtual void DamageHead()
    {
        aboveHealth--;
        if (aboveHealth <= 0)
        {
            Dead();
        }
    }

    public virtual void DamageLeg()
    {
        belowHealth--;
        if (belowHealth <= 0)
        {
            Dead();
        }
    }

    public virtual void Dead()
    {
        AudioManager.instance.PlayAudio(AudioType.Dead);
        isDeath = true;
        if (OnDead != null)
        {
            OnDead();
        }
    }

    /// <summary>
    /// Touching any collider tagged "Wall" deactivates the whole object without going through Dead,
    /// so OnDead callbacks do not run.
    /// </summary>
    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag.CompareTo("Wall") == 0)
            this.gameObject.SetActive(false);
    }
}
