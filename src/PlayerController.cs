/*
 * Drag-to-aim input and shooting for the main player, reachable through the static instance. Any
 * press starts a drag, and past 0.15 units SetTip draws the guide, stores the drag as vectorShoot
 * and eases aboveBody toward it; release plays the Attack animation. ShootWeapon counts the shot,
 * posts OnPlayerShoot and fires single, triple, pair or six-way volleys through p_Weapon, chosen
 * by the spear type and the static PlayerState flags, and clears each one-shot flag it uses.
 */
using DemoObserver;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public static Vector3 PlayerPosition;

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

    [SerializeField] ParticleSystem threePowEff;
    [SerializeField] ParticleSystem boomEff;
    [SerializeField] ParticleSystem xuyenEff;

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
        PlayerPosition = transform.position;
        instance = this;
        anim = GetComponent<Animator>();
    }

    /// <summary>
    /// 0, 1 and 2 start the three-pow, boom and xuyen particles; other numbers do nothing. The
    /// effect stays active until OnEndAnimation calls DisableEffect.
    /// </summary>
    public void PlayEffect(int number)
    {
        switch (number)
        {
            case 0:
                threePowEff.gameObject.SetActive(true);
                threePowEff.Play();
                break;
            case 1:
                boomEff.gameObject.SetActive(true);

                boomEff.Play();
                break;
            case 2:
                xuyenEff.gameObject.SetActive(true);

                xuyenEff.Play();
                break;
            default:
                break;
        }
    }

    private void DisableEffect()
    {
        threePowEff.gameObject.SetActive(false);
        boomEff.gameObject.SetActive(false);
        xuyenEff.gameObject.SetActive(false);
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
        // Input is ignored while a UI element is selected, so tapping a button does not start an
        // aim.
        if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            Vector3 mousePos = Input.mousePosition;
            mousePos.z = 10;
            startPoint = Camera.main.ScreenToWorldPoint(mousePos);
            // Unlike the left and right controllers, a press anywhere on screen starts the aim.
            isStartShoot = true;
        }

        else if (Input.GetMouseButton(0) && isStartShoot)
        {
            Vector3 mousePos = Input.mousePosition;
            mousePos.z = 10;

            currentPoint = Camera.main.ScreenToWorldPoint(mousePos);

            if (!isShoot)
            {
                // A drag of 0.15 world units or less keeps the guide hidden, so a plain tap never
                // fires; once shown, the guide stays on for the rest of the hold.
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

        else if (Input.GetMouseButtonUp(0) && isStartShoot && isShoot)
        {
            SetTip(false);
            Attack();
        }
    }

    /// <summary>
    /// Shows or hides the guide and sets isShoot to match, so Player.Dead calling this with false
    /// also cancels a pending shot.
    /// </summary>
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
            Vector2 vec =  (currentPoint) - (startPoint);

            // a is positive for downward drags, and angle is how far the drag is from straight
            // left. A drag of (-1,-1) has Angle 135, so angle is 45 and a is 135, and aboveBody
            // targets +45 degrees; (-1,1) targets -45. The 0.5 Lerp covers half the remaining gap
            // each call.
            float a = Vector2.SignedAngle(vec, Vector2.right);

            float angle = 180 - Vector2.Angle(vec,Vector2.right);

            // Drags outside the open range (minAngle, maxAngle) leave vectorShoot and aboveBody
            // unchanged, so the last valid aim is kept.
            if (angle < maxAngle && angle > minAngle)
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

        // Incremented before the checks below, so the first shot sees a count of 1.
        Player.ins.shootCount++;

        this.PostEvent(EventID.OnPlayerShoot);

        if (PlayerState.var_Bullet != PlayerSpearType.Ban2Tia)
        {
            NormalShoot();
        }
        else
        {
            // With the Ban2Tia spear, shots 5, 9, 13 and so on (count % 4 == 1, with count 1
            // excluded) fire a pair offset by ±0.2 upward. For count 5, 5 % 4 = 1, so it fires a
            // pair; every other shot goes through NormalShoot.
            if (Player.ins.shootCount % 4 == 1 && Player.ins.shootCount != 1)
            {
                // In a pair shot, explosion is checked before xuyen and three-pow, the reverse of
                // NormalShoot, where three-pow comes first. Only the flag used is cleared; the
                // others wait for later shots.
                if (PlayerState.isExp)
                {
                    p_Weapon.ExplosionShoot(this.shootPoint, vectorShoot - Vector2.up * 0.2f, maxForce);
                    p_Weapon.ExplosionShoot(this.shootPoint, vectorShoot + Vector2.up * 0.2f, maxForce);

                    PlayerState.isExp = false;
                }
                else if (PlayerState.isXuyen)
                {
                    p_Weapon.XuyenShoot(this.shootPoint, vectorShoot - Vector2.up * 0.2f, maxForce);
                    p_Weapon.XuyenShoot(this.shootPoint, vectorShoot + Vector2.up * 0.2f, maxForce);

                    PlayerState.isXuyen = false;
                }
                else if (PlayerState.isThreePow)
                {

                    // Three-pow on a pair shot becomes six spears at upward offsets ±0.5, ±0.3 and
                    // ±0.1, none of them along vectorShoot itself.
                    p_Weapon.NormalShoot(this.shootPoint, vectorShoot - Vector2.up * 0.5f, maxForce);
                    p_Weapon.NormalShoot(this.shootPoint, vectorShoot + Vector2.up * 0.5f, maxForce);
                    p_Weapon.NormalShoot(this.shootPoint, vectorShoot - Vector2.up * 0.3f, maxForce);
                    p_Weapon.NormalShoot(this.shootPoint, vectorShoot + Vector2.up * 0.3f, maxForce);
                    p_Weapon.NormalShoot(this.shootPoint, vectorShoot - Vector2.up * 0.1f, maxForce);
                    p_Weapon.NormalShoot(this.shootPoint, vectorShoot + Vector2.up * 0.1f, maxForce);


                    PlayerState.isThreePow = false;
                }
                else
                {
                    p_Weapon.NormalShoot(this.shootPoint, vectorShoot - Vector2.up * 0.2f, maxForce);
                    p_Weapon.NormalShoot(this.shootPoint, vectorShoot + Vector2.up * 0.2f, maxForce);
                }
            }
            else
            {
                NormalShoot();
            }
        }
    }

    /// <summary>
    /// Fires one attack, checking three-pow, then explosion, then xuyen, and clears only the flag
    /// it used; with none set it fires one plain spear.
    /// </summary>
    void NormalShoot()
    {
        if (PlayerState.isThreePow)
        {
            // Example: vectorShoot (-3,-1) gives spears along (-3,-0.6), (-3,-1) and (-3,-1.4).
            p_Weapon.NormalShoot(this.shootPoint, vectorShoot + Vector2.up * 0.4f, maxForce);
            p_Weapon.NormalShoot(this.shootPoint, vectorShoot, maxForce);
            p_Weapon.NormalShoot(this.shootPoint, vectorShoot - Vector2.up * 0.4f, maxForce);
            PlayerState.isThreePow = false;
        }
        else if (PlayerState.isExp)
        {
            p_Weapon.ExplosionShoot(this.shootPoint, vectorShoot, maxForce);
            PlayerState.isExp = false;
        }
        else if (PlayerState.isXuyen)
        {
            p_Weapon.XuyenShoot(this.shootPoint, vectorShoot, maxForce);
            PlayerState.isXuyen = false;
        }
        else
        {
            p_Weapon.NormalShoot(this.shootPoint, vectorShoot, maxForce);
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
        // Hides any PlayEffect particle and stops the Animator until PlayAnim turns it back on for
        // the next trigger.
        DisableEffect();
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
