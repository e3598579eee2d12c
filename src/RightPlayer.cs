/*
 * Handles the right player's death: frees thanh and destroys it after timeDestroyThanh, hides the
 * aim guide, disables RightPlayerController, posts OnRightPlayerDied, calls base.Dead, then calls
 * dead.SetRigid(false) about two frames later.
 */
using DemoObserver;
using UnityEngine;

public class RightPlayer : Entity
{
    public RightPlayerController p_Controller;

    public DeadController dead;

    public override void Dead()
    {
        thanh.transform.SetParent(null);
        Destroy(thanh, timeDestroyThanh);

        p_Controller.SetTip(false);
        p_Controller.enabled = false;

        Invoke("SetRigid", Time.deltaTime * 2);

        this.PostEvent(EventID.OnRightPlayerDied);

        base.Dead();
    }

    void SetRigid()
    {
        dead.SetRigid(false);
    }

}
