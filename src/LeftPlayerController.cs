/*
 * Drag-to-aim input and shooting for the player on the left, accepting only presses at world x <
 * 0. After a drag of more than 0.15 units, SetTip draws the guide between press and pointer,
 * stores the drag as vectorShoot and eases aboveBody toward its angle; release then plays the
 * Attack animation. ShootWeapon fires one spear, or three when the static three-pow flag is set,
 * through p_Weapon. OnEndAnimation and PlayAnim switch the Animator off and on around each attack.
 */
using UnityEngine;

public enum PlayerMode
{
    CanMove,
    NotMove,
    Left,
    Right
}

public class LeftPlayerController : MonoBehaviour
{
    public PlayerMode mode;
    /// <summary>
    /// Open bounds in degrees for the angle computed in SetTip; a drag outside them still moves the
    /// guide but keeps the last vectorShoot and rotation.
    /// </summary>
    [SerializeField] private float maxAngle;
    [SerializeField] private float minAngle;

    [SerializeField] private Transform aboveBody;

    public GameObject spear;
    public Transform head;
    public Transform body;
    public Transform leg;

    [SerializeField] private Vector3 keyPoint;
    [SerializeField] private Weapon p_Weapon;
    [Range(1000, 2000)]
    public float maxForce;


    private Animator anim;

    const string AttackAnim = "Attack";

    Vector2 startPoint;
    Vector2 vectorShoot;

    Vector2 currentPoint;

    /// <summary>
    /// isStartShoot means the current press began on this side; isShoot means the guide is shown,
    /// and only then can a release fire.
    /// </summary>
    bool isStartShoot;
    bool isShoot;

    [SerializeField] private Transform shootPoint;

    Vector3 lastRotation;

    public LineRenderer tipLine;
    public GameObject startPointImage;
    public GameObject endPointImage;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void Start()
    {

    }

    public void SetObjectTip(LineRenderer line, GameObject image1, GameObject image2)
    {
        tipLine = line;
        startPointImage = image1;
        endPointImage = image2;
    }

    void Update()
    {
        Control();
    }


    void Control()
    {
        if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 mousePos = Input.mousePosition;
            mousePos.z = 10;
            startPoint = Camera.main.ScreenToWorldPoint(mousePos);

            // The right controller takes x > 0, so both players can share one screen; a press at
            // exactly x = 0 starts neither.
            if(startPoint.x < 0)
            {
                isStartShoot = true;
            }
            else
            {
                isShoot = false;
                isStartShoot = false;
            }
        }

        else if (Input.GetMouseButton(0) && isStartShoot)
        {
            Vector3 mousePos = Input.mousePosition;
            mousePos.z = 10;

            currentPoint = Camera.main.ScreenToWorldPoint(mousePos);

            if (!isShoot)
            {
                if (Vector2.Distance(currentPoint, startPoint) > 0.15f)
                {
                    SetTip(true);
                }
                else
                {
                    SetTip(false);
                }
            }
            else
            {
                SetTip(true);
            }
        }

        else if (Input.GetMouseButtonUp(0)&& isStartShoot)
        {
            if (isShoot)
            {
                SetTip(false);
                Attack();
            }
        }
        else
        {
            // Reached when idle or when holding a press that began on the other side; clearing
            // isStartShoot keeps such a release from firing.
            isStartShoot = false;
        }
    }

    public void SetTip(bool active)
    {
        tipLine.gameObject.SetActive(active);
        startPointImage.SetActive(active);
        endPointImage.SetActive(active);

        isShoot = active;


        if (active)
        {
            tipLine.SetPosition(0, startPoint);
            tipLine.SetPosition(1, currentPoint);

            startPointImage.transform.position = startPoint;
            endPointImage.transform.position = currentPoint;


            //set Const transform
            Vector2 vec = (currentPoint) - (startPoint);

            // a is positive for downward drags, and angle is how far the drag is from pointing
            // straight left. A drag of (-1,-1) has Angle 135, so angle is 45 and a is 135, and
            // aboveBody targets +45 degrees; a drag of (-1,1) targets -45. The 0.5 Lerp covers
            // half the remaining gap on each call.
            float a = Vector2.SignedAngle(vec, Vector2.right);

            float angle = 180 - Vector2.Angle(vec, Vector2.right);

            if(angle < maxAngle && angle > minAngle)
            {
                vectorShoot = vec;
                if (a > 0)
                {
                    aboveBody.localRotation = Quaternion.Lerp(aboveBody.localRotation, Quaternion.Euler(new Vector3(0, 0, angle)), 0.5f);

                }
                else
                {
                    aboveBody.localRotation = Quaternion.Lerp(aboveBody.localRotation, Quaternion.Euler(new Vector3(0, 0, -angle)), 0.5f);

                }
            }

        }
    }

    public void Attack()
    {
        PlayAnim(AttackAnim);
    }

    public void ShootWeapon()
    {
        AudioManager.instance.PlayAudio(AudioType.Attack);

        if (!PlayerState.isThreePow)
        {
            p_Weapon.NormalShoot(this.shootPoint, vectorShoot, maxForce);

        }
        else
        {
            // Example: vectorShoot (-2,-1) gives spears along (-2,-0.85), (-2,-1) and (-2,-1.15);
            // clearing the static flag limits the bonus to one attack.
            p_Weapon.NormalShoot(this.shootPoint, vectorShoot + Vector2.up * 0.15f, maxForce);
            p_Weapon.NormalShoot(this.shootPoint, vectorShoot, maxForce);
            p_Weapon.NormalShoot(this.shootPoint, vectorShoot - Vector2.up * 0.15f, maxForce);
            PlayerState.isThreePow = false;
        }

    }

    public void Move()
    {

    }

    public void Reload()
    {
        enabled = true;

    }

    public void OnEndAnimation()
    {
        // Disabling the Animator stops it writing to the rig between attacks; PlayAnim re-enables
        // it before setting a trigger.
        anim.enabled = false;
        spear.SetActive(true);
    }
    public void PlayAnim(string animName)
    {
        anim.enabled = true;
        anim.SetTrigger(animName);
    }


    public void ShootTarget(Vector3 target)
    {

    }
}
