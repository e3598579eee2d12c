/*
 * Drag-to-aim input and shooting for the player on the right, accepting only presses at world x >
 * 0. After a drag of more than 0.15 units, SetTip draws the guide, stores the vector from press to
 * pointer as vectorShoot and eases aboveBody toward it; release then plays the Attack animation.
 * ShootWeapon fires one spear through p_Weapon, or three when the static three-pow flag is set.
 */
using UnityEngine;

public enum PlayerMode1v1
{
    CanMove,
    NotMove
}

public class RightPlayerController : MonoBehaviour
{
    public PlayerMode mode;
    [SerializeField] private float maxAngle;
    [SerializeField] private float minAngle;

    [SerializeField] private Transform aboveBody;

    public GameObject spear;
    public Transform head;
    public Transform body;
    public Transform leg;

    [SerializeField] private Vector3 keyPoint;
    [SerializeField] private Weapon p_Weapon;
    public static PlayerController instance;
    [Range(1000, 2000)]
    public float maxForce;


    private Animator anim;

    const string AttackAnim = "Attack";

    Vector2 startPoint;
    Vector2 vectorShoot;

    Vector2 currentPoint;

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
            // The left controller takes x < 0, so both players can share one screen; a press at
            // exactly x = 0 starts neither.
            if(startPoint.x > 0)
            {
                isStartShoot = true;
            }
            else
            {
                isStartShoot = false;
                isShoot = false;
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

        else if (Input.GetMouseButtonUp(0) && isStartShoot)
        {
            if (isShoot)
            {
                SetTip(false);
                Attack();
            }

        }
        else
        {
            // Reached when idle or when holding a press that began on the left side; clearing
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
            Vector2 vec = (startPoint) - (currentPoint);

            // Here vec points from the pointer back to the press, the reverse of the left
            // controller, and vectorShoot takes -vec so it still points from press to pointer. For
            // a drag of (1,-1), vec is (-1,1) and a is -135.
            float a = Vector2.SignedAngle(vec, Vector2.right);

            // Here the bounds mark a rejected band: aim is accepted only when a lies outside
            // [minAngle, maxAngle]; otherwise the last vectorShoot and rotation stay.
            if (a < minAngle || a > maxAngle)
            {
                vectorShoot = -vec;
                // Example: a drag of (1,-1) gives a = -135, so the target is 180 - 135 = 45
                // degrees; (1,1) gives a = 135 and a target of -45. The 0.5 Lerp covers half the
                // remaining gap each call.
                if (a > 0)
                {
                    aboveBody.localRotation = Quaternion.Lerp(aboveBody.localRotation, Quaternion.Euler(new Vector3(0, 0, -180 + a)), 0.5f);

                }
                else
                {
                    aboveBody.localRotation = Quaternion.Lerp(aboveBody.localRotation, Quaternion.Euler(new Vector3(0, 0, 180 + a)), 0.5f);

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
            // Three spears fan out by ±0.15 upward, so vectorShoot (2,1) gives (2,1.15), (2,1) and
            // (2,0.85); the flag is then cleared, so the bonus lasts one attack.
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
