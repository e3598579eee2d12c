/*
 * Adds enemy reactions on top of the Entity health logic: paying coins when the player's spear
 * kills or headshots it, handling explosion, ice and thunder triggers, and turning off its AI
 * behaviour on death or when the player dies. Player hits go through the DamageBody, DamageHead
 * and DamageLeg overrides, which post OnBulletHit and pay coins, while DamageFromEnemy deals the
 * same damage without events or coins. Slowing is passed to the sibling IEnemy component through
 * SetSlow and SetNormal. Several short Invoke calls reset guard flags that stop one trigger from
 * applying twice.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DemoObserver;

public class Enemy : Entity
{
    public int speed;
    private bool isHitByThunderSpear;
    /// <summary>
    /// Disabling this behaviour stops its Update calls, which is how death and player death stop
    /// the enemy.
    /// </summary>
    public Behaviour ai;

    public DeadController deadController;

    private Action<object> A_OnPlayerDead;

    public GameObject exp;
    private bool isDeadByBoom;

    IEnemy e;
    
    public GameObject ice;
    private bool isSlowNow;

    private bool isHitOnThunderExp;
    public GameObject thunderVFX;

    private void Start()
    {
        // The delegate is kept in a field so that OnDestroy removes the same instance it
        // registered.
        A_OnPlayerDead = (param) => OnPlayerDead();
        this.RegisterListener(EventID.OnPlayerDead, A_OnPlayerDead);
        e = GetComponent<IEnemy>();
    }

    private void OnPlayerDead()
    {
        if (gameObject.activeInHierarchy)
        {
            ai.enabled = false;
            
        }
    }

    private void OnEnable()
    {
        ai.enabled = true;
        // Clears any earlier OnDead handlers, so each enable starts with the AI running and no old
        // callbacks.
        OnDead = null;
    }
    
    public override void TakeDamage(BodyType type)
    {
        base.TakeDamage(type);
        if (PlayerState.var_Bullet == PlayerSpearType.GiamMauExp)
        {
            // For 0.2 seconds after a hit with this spear type, a ThunderExp trigger still sets
            // its guard but spawns no thunder and deals no damage.
            isHitByThunderSpear = true;
            Invoke("ChangeBool", 0.2f);
        }
    }

    void ChangeBool()
    {
        isHitByThunderSpear = false;
    }

    public override void Dead()
    {
        if (thanh != null)
        {
            // Detaching lets thanh outlast this object until timeDestroyThanh has passed.
            thanh.transform.SetParent(null);
        }
        Destroy(thanh, timeDestroyThanh);
        ai.enabled = false;
        ArrowAI arrowAI = GetComponent<ArrowAI>();
        if (arrowAI != null)
        {
            arrowAI.SetUpAppleOnDead();
        }
        // SetRigid(false) on deadController runs about two frame times later, after base.Dead.
        Invoke("SetRigid", Time.deltaTime * 2);
        this.PostEvent(EventID.OnEnemyDead);
        base.Dead();
    }

    void SetRigid()
    {
        deadController.SetRigid(false);
    }

    /// <summary>
    /// Damage from other enemies makes the same health changes as player hits, but posts no
    /// OnBulletHit or OnHeadShot and pays no coins.
    /// </summary>
    public void DamageFromEnemy(BodyType type)
    {
        switch (type)
        {
            case BodyType.Head:
                DamageHeadFromEnemy();
                break;
            case BodyType.Body:
                DamageBodyFromEnemy();
                break;
            case BodyType.Leg:
                DamageLegFromEnemy();
                break;
            default:
                break;
        }
    }

    private void DamageBodyFromEnemy()
    {
        if (!isDeath)
        {
            aboveHealth--;
            if (aboveHealth <= 0)
            {
                Dead();
            }
        }
    }

    private void DamageLegFromEnemy()
    {
        if (!isDeath)
        {
            base.DamageLeg();
        }
    }

    private void DamageHeadFromEnemy()
    {
        if (!isDeath)
        {
            base.DamageHead();
        }
    }

    public override void DamageBody()
    {
        this.PostEvent(EventID.OnBulletHit);
        if (!isDeath)
        {
            aboveHealth--;
            if (aboveHealth <= 0)
            {
                // Kill reward is hit_Combo coins. With the GetCoin helmet, the helmet index minus
                // 4 is added, so index 5 with combo 2 gives 3.
                if (PlayerState.var_Helmet != HatType.GetCoin)
                {
                    UIManager.ins.SetCoinText(PlayerState.hit_Combo);
                }
                else
                {
                    int index = PlayerState.ins.GetCurHelmetIndex();
                    UIManager.ins.SetCoinText(index - 4 + PlayerState.hit_Combo);
                }
                Dead();
            }
        }
    }

    public override void DamageHead()
    {
        this.PostEvent(EventID.OnBulletHit);
        if (!isDeath)
        {
            // Head hits pay on every hit, not only on kills: 4 times head_Combo, so combo 2 gives
            // 8, plus the helmet index minus 4 with GetCoin.
            if (PlayerState.var_Helmet != HatType.GetCoin)
            {
                UIManager.ins.SetCoinText(4 * PlayerState.head_Combo);
            }
            else
            {
                int index = PlayerState.ins.GetCurHelmetIndex();
                UIManager.ins.SetCoinText(index - 4 + 4 * PlayerState.head_Combo);
            }
            this.PostEvent(EventID.OnHeadShot);
            base.DamageHead();
        }
    }

    public override void DamageLeg()
    {
        this.PostEvent(EventID.OnBulletHit);
        if (!isDeath)
        {
            base.DamageLeg();
            // Coins are paid only when base.DamageLeg has just killed the enemy.
            if (isDeath)
            {
                if (PlayerState.var_Helmet != HatType.GetCoin)
                {
                    UIManager.ins.SetCoinText(PlayerState.hit_Combo);
                }
                else
                {
                    int index = PlayerState.ins.GetCurHelmetIndex();
                    UIManager.ins.SetCoinText(index - 4 + PlayerState.hit_Combo);
                }

            }
        }
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
        // isDeadByBoom makes an explosion kill happen once even when several explosion colliders
        // overlap. The enemy is swapped for the body-part prefab and pays a flat 1 coin.
        if (!isDeadByBoom && !isDeath && collision.tag.CompareTo("Explosion") == 0)
        {
            isDeadByBoom = true;
            Dead();
            GameObject bodyParts = Instantiate(exp, transform.position, Quaternion.identity);
            bodyParts.GetComponent<BodyPart>().SetUpBody();
            UIManager.ins.SetCoinText(1);
            gameObject.SetActive(false);
        }
        if (collision.tag.CompareTo("IceExp") == 0 && !isSlowNow)
        {
            // isSlowNow stops slows from stacking, so SetNormal(2) in ChangeSpeed exactly undoes
            // the one SetSlow(2) five seconds later.
            isSlowNow = true;
            ice.SetActive(true);
            e.SetSlow(2);
            Invoke("ChangeSpeed", 5f);
        }
        if (collision.tag.CompareTo("ThunderExp") == 0 && !isHitOnThunderExp)
        {
            isHitOnThunderExp = true;
            // The guard clears after about one frame, so ThunderExp colliders that overlap in the
            // same frame apply once.
            Invoke("ChangeExp", Time.deltaTime);

            if (!isHitByThunderSpear)
            {
                GameObject thunder = EffectFactory.instance.GetObjectInPos(EffectPrefabType.Thunder, transform.position);
                thunder.GetComponent<ParticleSystem>().Play();

                // Thunder damage goes to the shield first, then the hat, and reaches the leg only
                // when neither is present. The leg path counts as a player hit and can pay coins.
                GameObject Shield = e.GetCurShield();
                GameObject Hat = e.GetCurHat();

                if (Shield != null)
                {
                    Shield.GetComponent<IArmor>().TakeDamage(Vector2.zero);
                }
                else if (Hat != null)
                {
                    Hat.GetComponent<IArmor>().TakeDamage(Vector2.one);
                }
                else
                {
                    DamageLeg();
                }
            }
        }
    }

    void ChangeExp()
    {
        isHitOnThunderExp = false;
    }

    void ChangeSpeed()
    {
        if (ice != null)
        {
            ice.SetActive(false);
        }
        e.SetNormal(2);
        isSlowNow = false;
    }

    private void OnDestroy()
    {
        this.RemoveEvent(EventID.OnPlayerDead, A_OnPlayerDead);
    }
}
