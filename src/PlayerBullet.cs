/*
 * Drives the player's spear projectile. When it is enabled, it takes its three sprites from
 * WeaponManager's current spear. It keeps its right axis along its velocity and resolves each
 * trigger hit by the layer that SetLayerMask put on spear2. In Apex mode, PlayerState.var_Bullet
 * picks one handler for armor hits and another for enemy hits. The enemy handlers share the
 * PlayerState hit and head combo counters and push the body away on a kill. Explosion mode spawns
 * a blast and hides the bullet. Xuyen mode damages each living entity it crosses and keeps flying.
 */
using UnityEngine;
using DemoObserver;

public class PlayerBullet : Bullet
{
    /// <summary>
    /// Receives the second layer name passed to SetLayerMask; its sprite is spear1 of the current
    /// Spear.
    /// </summary>
    [SerializeField]
    private SpriteRenderer spear1;
    /// <summary>
    /// Receives the first layer name passed to SetLayerMask; this layer decides which branch
    /// OnTriggerEnter2D takes.
    /// </summary>
    [SerializeField]
    private SpriteRenderer spear2;

    private void OnEnable()
    {
        // Runs each time the pooled bullet is activated, so the skin follows the latest selection;
        // WeaponManager must already hold a current spear, which its Start sets through SetSpear.
        Spear spear = WeaponManager.ins.GetCurSpear();
        spear1.sprite = spear.spear1;
        spear2.sprite = spear.spear2;
        sr.sprite = spear.spear3;
        // The third sprite stays hidden until KillOnOneBullet or OnCollisionAddDamage turns the
        // renderer on.
        sr.enabled = false;
    }

    private void FixedUpdate()
    {
        // r2 is destroyed once the spear sticks, and a zero velocity (as after a metal shield
        // stop) would give no direction, so both cases leave the rotation as it is.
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
        // The arguments are crossed: mask1 goes to spear2, the part whose layer selects the mode,
        // and mask2 goes to spear1; Weapon passes pairs such as Apex and Weapon.
        spear2.gameObject.layer = LayerMask.NameToLayer(mask1);
        spear1.gameObject.layer = LayerMask.NameToLayer(mask2);
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        // In Apex mode, armor is checked first, then apples, then walls, and only after those are
        // enemies checked.
        if (spear2.gameObject.layer == LayerMask.NameToLayer("Apex"))
        {
            if (collision.gameObject.layer == LayerMask.NameToLayer("Armor"))
            {
                AudioManager.instance.PlayAudio(AudioType.HitArmor);
                // XuyenCa2 has an empty case, so both the armor and the spear's flight are left
                // untouched.
                switch (PlayerState.var_Bullet)
                {
                    case PlayerSpearType.None:
                        NormalDamageArmor(collision);
                        break;
                    case PlayerSpearType.AddDamageSpear:
                        NormalDamageArmor(collision);
                        break;
                    case PlayerSpearType.XuyenMu:
                        BoQuaMu(collision);
                        break;
                    case PlayerSpearType.XuyenKhien:
                        BoQuaKhien(collision);
                        break;
                    case PlayerSpearType.HoiMau:
                        NormalDamageArmor(collision);
                        break;
                    case PlayerSpearType.Ban2Tia:
                        NormalDamageArmor(collision);
                        break;
                    case PlayerSpearType.XuyenCa2:
                        break;
                    case PlayerSpearType.PhiChetCungVaGiao:
                        PhiChetGiaoVaCungArmor(collision);
                        break;
                    case PlayerSpearType.PhiChetPhuThuyVaDao:
                        PhiChetPhuThuyVaDaoArmor(collision);
                        break;
                    case PlayerSpearType.IceSlowExp:
                        CreateIceExpArmor(collision);
                        break;
                    case PlayerSpearType.GiamMauExp:
                        CreateThunderExpArmor(collision);
                        break;
                }
                // Returning here keeps an armor hit from also damaging an Enemy that owns the
                // armor collider.
                return;
            }
            else if (collision.tag == "Apple")
            {

                this.PostEvent(EventID.OnHitApple);
                // Disabling the collider stops further triggers, and parenting the apple to the
                // spear carries it along with the flight.
                col.enabled = false;
                collision.transform.SetParent(transform);
                return;
            }
            else if (collision.tag == "Wall")
            {
                // Hitting a wall ends both combo streaks at zero before the bullet is hidden.
                PlayerState.hit_Combo = 0;
                PlayerState.head_Combo = 0;
                gameObject.SetActive(false);
                return;
            }

            // Searches upward because the collider struck is usually a child part on a Head, Body
            // or Leg layer, and those layers are read later to score the hit.
            Enemy e = collision.GetComponentInParent<Enemy>();

            if (e != null)
            {

                // Sticks the spear and disables its collider before any damage is dealt, so each
                // case below runs once per hit.
                VaCham(collision);
                switch (PlayerState.var_Bullet)
                {
                    case PlayerSpearType.None:
                        NormalDamage(e, collision);
                        break;
                    case PlayerSpearType.AddDamageSpear:
                        AddDamage(e, collision);
                        break;
                    case PlayerSpearType.XuyenMu:
                        NormalDamage(e, collision);
                        break;
                    case PlayerSpearType.XuyenKhien:
                        NormalDamage(e, collision);
                        break;
                    case PlayerSpearType.HoiMau:
                        HoiMauDamage(e, collision);
                        break;
                    case PlayerSpearType.Ban2Tia:
                        NormalDamage(e, collision);
                        break;
                    case PlayerSpearType.PhiChetCungVaGiao:
                        DamageCungAndGiao(e, collision);
                        break;
                    case PlayerSpearType.PhiChetPhuThuyVaDao:
                        DamagePhuThuyAnddao(e, collision);
                        break;
                    case PlayerSpearType.XuyenCa2:
                        NormalDamage(e, collision);
                        break;
                    case PlayerSpearType.IceSlowExp:
                        AudioManager.instance.PlayAudio(AudioType.IceExp);
                        DamageIceExp(e, collision);
                        break;
                    case PlayerSpearType.GiamMauExp:
                        AudioManager.instance.PlayAudio(AudioType.thunderExp);
                        DamageThunderEffect(e, collision);
                        break;
                }
            }
        }
        else if(spear2.gameObject.layer == LayerMask.NameToLayer("Explosion"))
        {
            // Explosion mode does no damage of its own; it spawns and plays the BoomEXP particle
            // at the collider that was hit and then hides the bullet.
            GameObject effect =EffectFactory.instance.GetObjectInPos(EffectPrefabType.BoomEXP, collision.transform.position);
            effect.GetComponent<ParticleSystem>().Play();
            gameObject.SetActive(false);
        }
        else if (spear2.gameObject.layer == LayerMask.NameToLayer("Xuyen"))
        {
            // Xuyen mode keeps the collider and rigidbody, so the spear passes through. Every
            // living Entity it crosses takes one body hit, whichever part was struck.
            Entity e = collision.GetComponentInParent<Entity>();
            if (e != null)
            {
                if (!(e.isDeath))
                {
                    e.TakeDamage(BodyType.Body);
                }
            }
            else
            {
                if (collision.tag.CompareTo("Wall") == 0)
                {
                    // A wall is the only thing that stops a piercing spear.
                    gameObject.SetActive(false);
                }
                else if (collision.tag.CompareTo("Apple") == 0)
                {
                    // Unlike the Apex apple branch, the collider stays on, so the spear carries
                    // the apple and keeps piercing.
                    this.PostEvent(EventID.OnHitApple);
                    collision.transform.SetParent(transform);
                }
            }
        }
    }

    //Normal Damage Armor-------------------------------

    private void NormalDamageArmor(Collider2D collision)
    {
        // Assumes an IArmor component sits on the Armor-layer collider. The shield kind decides
        // the outcome. Energy hides the bullet. Reflective flips the velocity, so (10, 2) becomes
        // (-10, -2). Metal stops the spear and deals no damage. Wood and normal helmets embed the
        // spear. Coin helmets let it pass.
        IArmor armor = collision.GetComponent<IArmor>();
        switch (armor.GetName())
        {
            case Armor.EnergyShield:
                gameObject.SetActive(false);
                armor.TakeDamage(r2.velocity);
                break;

            case Armor.ReflativeShield:
                armor.TakeDamage(r2.velocity);
                r2.velocity = -r2.velocity;
                break;

            case Armor.MetalShield:

                r2.velocity = Vector2.zero;
                break;

            case Armor.WoodShield:
                transform.SetParent(collision.transform);
                armor.TakeDamage(r2.velocity);
                // A wood shield keeps the spear's collider enabled, unlike a normal helmet, so the
                // embedded spear can still raise triggers.
                Destroy(r2);
                break;

            case Armor.NormalHelmet:
                transform.SetParent(collision.transform);
                armor.TakeDamage(r2.velocity);
                col.enabled = false;
                Destroy(r2);
                break;

            case Armor.CoinHelmet:

                break;
        }
    }

    //Normal damage armor------------------------------

    private void BoQuaMu(Collider2D collision)
    {
        // Any collider that carries HatInfor is ignored, so the spear flies through helmets.
        HatInfor hat = collision.GetComponent<HatInfor>();

        //Block Hat

        if (hat != null) return;

        //Xuyen Muu Damage

        IArmor armor = collision.GetComponent<IArmor>();
        // Shields react as in NormalDamageArmor, except a metal shield bounces the spear back with
        // its vertical speed cut to a fifth; for example, (10, 5) becomes (-10, -1).
        switch (armor.GetName())
        {
            case Armor.EnergyShield:
                armor.TakeDamage(r2.velocity);
                gameObject.SetActive(false);
                break;
            case Armor.ReflativeShield:
                armor.TakeDamage(r2.velocity);
                r2.velocity = -r2.velocity;
                break;
            case Armor.MetalShield:
                r2.velocity = new Vector2(-r2.velocity.x, -r2.velocity.y / 5);
                break;
            case Armor.WoodShield:
                transform.SetParent(collision.transform);
                armor.TakeDamage(r2.velocity);
                Destroy(r2);
                break;
        }
    }

    //Block Khien damage armor-----------------------

    private void BoQuaKhien(Collider2D collision)
    {
        // This is the reverse of BoQuaMu: only hats are damaged and have the spear stuck in them,
        // while every other armor piece is passed through with no effect.
        HatInfor hat = collision.GetComponent<HatInfor>();
        if (hat != null)
        {
            //Khong gay sat thuong len Khien
            transform.SetParent(collision.transform);
            hat.TakeDamage(r2.velocity);
            col.enabled = false;
            Destroy(r2);
        }
        else
        {
            return;
        }
    }

    //IceExpArmor

    private void CreateIceExpArmor(Collider2D collision)
    {
        // Applies the normal armor outcome and then spawns the ice effect at the spear tip, even
        // when an energy shield has already hidden the bullet.
        NormalDamageArmor(collision);
        CreateEffect(EffectPrefabType.IceEXP);
    }

    private void CreateThunderExpArmor(Collider2D collision)
    {
        NormalDamageArmor(collision);
        CreateEffect(EffectPrefabType.ThunderExp);
    }

    /// <summary>
    /// Effects spawn at effectPoint, the spear tip, rather than at the collider that was hit.
    /// </summary>
    private void CreateEffect(EffectPrefabType type)
    {
        EffectFactory.instance.GetObjectInPos(type, effectPoint.position);
    }

    /// <summary>
    /// Armor whose own collider is tagged SpearEnemy or ArrowEnemy is passed through; all other
    /// armor is handled normally.
    /// </summary>
    private void PhiChetGiaoVaCungArmor(Collider2D collision)
    {
        if (collision.tag.CompareTo("SpearEnemy") == 0 || collision.tag.CompareTo("ArrowEnemy") == 0)
            return;
        NormalDamageArmor(collision);
    }

    /// <summary>
    /// Armor tagged StaffEnemy or SwordEnemy is passed through; all other armor is handled
    /// normally.
    /// </summary>
    private void PhiChetPhuThuyVaDaoArmor(Collider2D collision)
    {
        if (collision.tag.CompareTo("StaffEnemy") == 0 || collision.tag.CompareTo("SwordEnemy") == 0)
            return;
        NormalDamageArmor(collision);
    }

    private void VaCham(Collider2D collision)
    {
        // Parenting makes the spear move with the body part. Destroying the rigidbody ends the
        // steering in FixedUpdate, and disabling the collider prevents a second hit.
        transform.SetParent(collision.transform);
        Destroy(r2);
        col.enabled = false;
    }

    /// <summary>
    /// Knocks the body back: gravity off, with a force scaled by a random 100 to 199, applied at
    /// the spear tip.
    /// </summary>
    private void OnEntityDead(Entity e)
    {
        // The entity root must carry a Rigidbody2D. With a random factor of 150, for example, the
        // force at the tip is (600, 60).
        var r = e.gameObject.GetComponent<Rigidbody2D>();
        r.isKinematic = false;
        r.gravityScale = 0;
        r.AddForceAtPosition(new Vector2(4, 0.4f) * Random.Range(100, 200), effectPoint.position);
    }

    private void NormalDamage(Enemy e , Collider2D collision)
    {
        // isDeath is checked both before and after the hit, so the push happens on the killing
        // blow. A body that is already dead only shows the effect and is pushed again, and the
        // combos stay as they are.
        if (!e.isDeath)
        {
            OnCollisionTarget(e, collision.gameObject.layer);
            if (e.isDeath)
            {
                OnEntityDead(e);
            }
        }
        else
        {
            ShowEffect();

            OnEntityDead(e);
        }
    }

    #region Basic Damage
    protected override void OnCollisionTarget(Entity e, int layer)
    {
        // Head hits raise both combos. Body and Leg hits raise hit_Combo and reset head_Combo, so
        // head, head, body gives a hit_Combo of 3 and a head_Combo of 2, then 0. Other layers
        // leave both combos unchanged before the base damage runs.
        AudioManager.instance.PlayAudio(AudioType.HitHuman);

        if (layer == LayerMask.NameToLayer("Head"))
        {
            PlayerState.hit_Combo++;
            PlayerState.head_Combo++;
        }
        else if (layer == LayerMask.NameToLayer("Body"))
        {
            PlayerState.hit_Combo++;
            PlayerState.head_Combo = 0;
        }
        else if (layer == LayerMask.NameToLayer("Leg"))
        {
            PlayerState.hit_Combo++;
            PlayerState.head_Combo = 0;
        }
        base.OnCollisionTarget(e, layer);
    }

    /// <summary>
    /// Applies damage by body part without calling the base OnCollisionTarget. A head hit here
    /// raises only head_Combo, not hit_Combo.
    /// </summary>
    private void KillOnOneBullet(Enemy e, Collider2D col)
    {
        if (sr != null)
        {
            // Reveals the third spear sprite, which OnEnable left hidden.
            sr.enabled = true;
        }


        ShowEffect();
        AudioManager.instance.PlayAudio(AudioType.HitHuman);
        if (col.gameObject.layer == LayerMask.NameToLayer("Head"))
        {
            PlayerState.head_Combo++;
            e.TakeDamage(BodyType.Head);
            // A headshot also spawns the HeadShot marker at the spear tip.
            EffectFactory.instance.GetObjectInPos(EffectPrefabType.HeadShot, effectPoint.position);
        }
        else if (col.gameObject.layer == LayerMask.NameToLayer("Body"))
        {
            PlayerState.hit_Combo++;
            PlayerState.head_Combo = 0;
            e.TakeDamage(BodyType.Body);
        }
        else if (col.gameObject.layer == LayerMask.NameToLayer("Leg"))
        {
            PlayerState.hit_Combo++;
            PlayerState.head_Combo = 0;
            e.TakeDamage(BodyType.Body);
        }
    }

    /// <summary>
    /// Unlike OnCollisionTarget, this calls TakeDamage directly with the body type. On the Leg
    /// layer, a collider tagged BodyLeg takes Body damage, and every other leg takes Leg damage.
    /// </summary>
    private void OnCollisionAddDamage(Enemy e, Collider2D col)
    {
        if (sr != null)
        {
            sr.enabled = true;
        }


        ShowEffect();
        AudioManager.instance.PlayAudio(AudioType.HitHuman);
        if (col.gameObject.layer == LayerMask.NameToLayer("Head"))
        {
            PlayerState.hit_Combo++;
            PlayerState.head_Combo++;
            e.TakeDamage(BodyType.Head);
            EffectFactory.instance.GetObjectInPos(EffectPrefabType.HeadShot, effectPoint.position);
        }
        else if (col.gameObject.layer == LayerMask.NameToLayer("Body"))
        {
            PlayerState.hit_Combo++;
            PlayerState.head_Combo = 0;
            e.TakeDamage(BodyType.Body);
        }
        else if (col.gameObject.layer == LayerMask.NameToLayer("Leg"))
        {
            if (col.tag == "BodyLeg")
            {
                PlayerState.hit_Combo++;
                PlayerState.head_Combo = 0;
                e.TakeDamage(BodyType.Body);
            } else
            {
                PlayerState.hit_Combo++;
                PlayerState.head_Combo = 0;
                e.TakeDamage(BodyType.Leg);
            }
            
        }
    }

    #endregion
    private void AddDamage(Enemy e, Collider2D collision)
    {
        // Follows the same alive/dead flow as NormalDamage but deals damage through
        // OnCollisionAddDamage.
        if (!e.isDeath)
        {
            OnCollisionAddDamage(e, collision);
            if (e.isDeath)
            {
                OnEntityDead(e);
            }
        }
        else
        {
          
            ShowEffect();

            OnEntityDead(e);
        }
    }

    private void HoiMauDamage(Enemy e , Collider2D collision)
    {
        // A kill only counts toward healing while belowHealth is under 2. Every second counted
        // kill calls HoiMau and sets the counter back to 0, so with belowHealth at 1, kills raise
        // killCount from 0 to 1, then to 2, which heals and resets it. Kills at higher health
        // neither count nor reset the counter.
        if(!e.isDeath)
        {
            OnCollisionTarget(e,collision.gameObject.layer);
            if (e.isDeath)
            {
                Player player = Player.ins;
                if (player.belowHealth < 2)
                {

                    // The pre-increment stores the kill before the comparison is made.
                    if (++player.killCount >= 2)
                    {
                        player.HoiMau();
                        player.killCount = 0;
                    }
                }
                OnEntityDead(e);
            }
        } else
        {
            
            ShowEffect();
    
            OnEntityDead(e);
        }
    }

    private void DamageCungAndGiao(Enemy e , Collider2D collision)
    {
        // This checks the tag on the Enemy's own object, not on the collider part. Enemies tagged
        // ArrowEnemy or SpearEnemy take KillOnOneBullet damage, and all others take normal damage.
        if (e.gameObject.tag == "ArrowEnemy" || e.gameObject.tag == "SpearEnemy")
        {
            if (!e.isDeath)
            {
               
                KillOnOneBullet(e, collision);
                if (e.isDeath)
                {
                    OnEntityDead(e);
                }
            }
            else
            {
                ShowEffect();

                OnEntityDead(e);
            }
        } else
        {
            NormalDamage(e, collision);
        }
    }

    private void DamagePhuThuyAnddao(Enemy e , Collider2D collision)
    {
        // Enemies whose object is tagged StaffEnemy or SwordEnemy take KillOnOneBullet damage; all
        // others take normal damage.
        if (e.gameObject.tag == "StaffEnemy" || e.gameObject.tag == "SwordEnemy")
        {
            if (!e.isDeath)
            {
               
                KillOnOneBullet(e, collision);
                if (e.isDeath)
                {
                    OnEntityDead(e);
                }
            }
            else
            {
                ShowEffect();

                OnEntityDead(e);
            }
        }
        else
        {
            NormalDamage(e,collision);
        }
    }

    private void DamageIceExp(Enemy e, Collider2D collision)
    {
        // The caller has already played the ice sound; the effect spawns at the spear tip after
        // the damage.
        NormalDamage(e, collision);
        CreateEffect(EffectPrefabType.IceEXP);
    }

    private void DamageThunderEffect(Enemy e , Collider2D collision)
    {
        // The caller has already played the thunder sound; the effect spawns at the spear tip
        // after the damage.
        NormalDamage(e, collision);
        CreateEffect(EffectPrefabType.ThunderExp);
    }
}
