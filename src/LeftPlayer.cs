/*
 * Handles the left player's death: frees thanh and destroys it after timeDestroyThanh, hides the
 * aim guide, disables LeftPlayerController, posts OnLeftPlayerDied, calls base.Dead, and about two
 * frames later calls dead.SetRigid(false).
 */
using DemoObserver;
using UnityEngine;

public class LeftPlayer : Entity
{
    public LeftPlayerController p_Controller;

    public DeadController dead;

    public override void Dead()
    {
        thanh.transform.SetParent(null);
        Destroy(thanh, timeDestroyThanh);

        Debug.Log("LeftDied!");

        Invoke("SetRigid", Time.deltaTime * 2);

        p_Controller.SetTip(false);
        p_Controller.enabled = false;

        this.PostEvent(EventID.OnLeftPlayerDied);

        base.Dead();
    }


    void SetRigid()
    {
        dead.SetRigid(false);
    }
}
