/*
 * Main player entity, exposed as the static Player.ins from Awake. Its Dead frees thanh, stops
 * aiming, posts OnPlayerDead and calls the OnPlayerDead delegate before base.Dead. An Explosion
 * trigger also kills it, spawns exp at its position, sets up that object's BodyPart and hides the
 * player.
 */
using DemoObserver;
using System;
using UnityEngine;

public enum Mode
{
    moveable,
    notMove
}

public class Player : Entity
{
    public PlayerController p_Controller;
    public Action OnPlayerDead;

    public DeadController dead;

    public static Player ins;

    public GameObject exp;

    [HideInInspector]
    public int shootCount;
    [HideInInspector]
    public int killCount;

    [HideInInspector]
    public GameObject bulletOnPlayer;

    public void Awake()
    {
        ins = this;
    }

    public override void Dead()
    {
        thanh.transform.SetParent(null);
        Destroy(thanh, timeDestroyThanh);

        p_Controller.SetTip(false);
        p_Controller.enabled = false;

        Invoke("SetRigid", Time.deltaTime * 2);

        this.PostEvent(EventID.OnPlayerDead);

        if (OnPlayerDead != null)
        {
            OnPlayerDead();
        }

        base.Dead();
    }

    void SetRigid()
    {
        dead.SetRigid(false);
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
        if (collision.tag.CompareTo("Explosion") == 0)
        {
            Dead();

            var item = Instantiate(exp, transform.position, Quaternion.identity);
            item.GetComponent<BodyPart>().SetUpBody();

            this.gameObject.SetActive(false);
        }
    }

    public void HoiMau()
    {
        // belowHealth rises by one only while it is under 2, so it caps at 2; bulletOnPlayer is
        // hidden when one is set.
        if(belowHealth <2)
        {
            belowHealth++;

            if(bulletOnPlayer != null)
            {
                bulletOnPlayer.SetActive(false);

            }
        }
    }

    private void OnDisable()
    {
        // Dropping every subscriber on disable stops a reused player from calling handlers that
        // were registered earlier.
        OnPlayerDead = null;
    }

}
