/*
 * Controls an enemy that walks horizontally toward the player, stops 12 units short, and then
 * fires straight shots on a timer. Update calls Move every frame; on arrival Move sets isIdle and
 * fires one attack at once, and after that the countdown in Update takes over. Attack rolls a
 * weighted target and triggers the Attack animation, and ShootWeapon fires straight at the stored
 * target. SetAttribute picks one of two armor sets, each a hat and shield pair, or none.
 */
using UnityEngine;
using DemoObserver;

public class SwordAI : MonoBehaviour, IEnemy
{
    private float angle;
    [SerializeField]
    private float gravity;
    private Vector2 direction;
    private float minAngle;
    private Vector2 minMaxAngle;
    public Weapon e_Weapon;
    public Transform shootPoint;
    private Vector3 headPos;
    private Vector3 bodyPos;
    private Vector3 legPos;
    private Vector3 target;
    private float timeToAttackCount;
    public bool isCanMove;
    public float Speed;
    public EnemyType type;
    private Vector2 camSize;
    /// <summary>
    /// Stays false while walking; Move sets it true on arrival, and nothing here sets it back.
    /// </summary>
    private bool isIdle = false;

    private bool isHasArmor1;
    private bool isHasArmor2;
    private const string animAttack = "Attack";
    private const string animWalk = "IsWalk";
    private Animator anim;
    private Enemy enemy;
    public GameObject weapon;
    [Space(1)]
    public GameObject hat1;
    [Space(1)]
    public GameObject hat2;
    [Space(1)]
    public GameObject shield1;
    [Space(1)]
    public GameObject shield2;

    private GameObject cur_Shield;
    private GameObject cur_Hat;
    public float[] Percent;
    private float timeToAttack = 4;
    private float maxSpeedAttack = 3;
    private int slow_Speed = 1;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        enemy = GetComponent<Enemy>();
        camSize = Resolution.screenInWorldPoint;
        SetUp();
    }

    // Update is called once per frame
    void Update()
    {
        Move();
        if (isIdle)
        {
            // Runs only after arrival. The interval shrinks by 0.3 per attack to a floor of
            // maxSpeedAttack: 4, 3.7, 3.4, 3.1, then 3.
            if (timeToAttackCount <= 0)
            {
                Attack();
                timeToAttack -= 0.3f;
                if (timeToAttack <= maxSpeedAttack)
                {
                    timeToAttack = maxSpeedAttack;
                }
                timeToAttackCount = timeToAttack;
            }
            else
            {
                timeToAttackCount -= Time.deltaTime;
            }
        }
    }

    public void SetAttribute(bool isHasArmor1 = false, bool isHasArmor2 = false)
    {
        this.isHasArmor1 = isHasArmor1;
        this.isHasArmor2 = isHasArmor2;
        SetUpForEnemy();
    }

    private void SetUpForEnemy()
    {
        // Armor 1 wins when both flags are set. Each branch enables its own hat and shield pair
        // and hides the other pair; with no armor, all four are hidden and both getters return
        // null.
        if (isHasArmor1)
        {
            hat1.SetActive(true);
            shield1.SetActive(true);
            hat2.SetActive(false);
            shield2.SetActive(false);
            cur_Hat = hat1;
            cur_Shield = shield1;
        }
        else if (isHasArmor2)
        {
            hat2.SetActive(true);
            shield2.SetActive(true);
            hat1.SetActive(false);
            shield1.SetActive(false);
            cur_Hat = hat2;
            cur_Shield = shield2;
        }
        else
        {
            hat1.SetActive(false);
            shield1.SetActive(false);
            hat2.SetActive(false);
            shield2.SetActive(false);
            cur_Hat = null;
            cur_Shield = null;
        }
        SetUp();
    }

    public void SetUp()
    {
        // direction fixes which way Move walks. The cached head, body and leg positions are where
        // the player stood when this ran.
        direction = (PlayerController.PlayerPosition - shootPoint.position).normalized;

        minAngle = -Vector2.SignedAngle(direction, Vector2.right);
        SetMinMaxAngle(direction);

        headPos = PlayerController.instance.head.position;
        bodyPos = PlayerController.instance.body.position;
        legPos = PlayerController.instance.leg.position;
    }

    public void SetMinMaxAngle(Vector2 direction)
    {
        minAngle = -Vector2.SignedAngle(direction, Vector2.right);
        if (direction.x < 0)
        {
            minMaxAngle = new Vector2(55, 70);
        }
        else
        {
            minMaxAngle = new Vector2(-55, -70);
        }
    }

    public void Attack()
    {
        // Rolls 1-99 against the three Percent weights as running sums. A roll above their total
        // fires nothing and leaves target as it was.
        int index = Random.Range(1, 100);
        if (index <= Percent[0])
        {
            ShootTarget(headPos);
            target = headPos;
            Debug.Log("Head Shot");
            return;
        }
        if (index <= Percent[1] + Percent[0])
        {
            ShootTarget(bodyPos);
            target = bodyPos;
            Debug.Log("Body Shot");
            return;
        }
        if (index <= Percent[0] + Percent[1] + Percent[2])
        {
            ShootTarget(legPos);
            target = legPos;
            Debug.Log("Leg Shot");
            return;
        }
    }

    public void ShootTarget(Vector3 target)
    {
        Shoot(target);
    }

    void Shoot(Vector3 target)
    {
        angle = Random.Range(minMaxAngle.x, minMaxAngle.y);
        PlayAnim(animAttack);
    }

    public void PlayAnim(string animName)
    {
        anim.enabled = true;
        anim.SetTrigger(animName);
    }

    public void OnEndAnimation()
    {
        anim.enabled = false;
        weapon.SetActive(true);
    }

    public void ShootWeapon()
    {
        AudioManager.instance.PlayAudio(AudioType.Attack);
        if (!enemy.isDeath)
        {
            // StraightShoot uses the target that Attack stored, with no launch angle or gravity.
            e_Weapon.StraightShoot(shootPoint.position, target);
        }
    }

    public void Move()
    {
        if (!isIdle)
        {
            // With the player to the left, the enemy walks left until x drops below the player's x
            // + 12. With the player at 0 and the enemy at 20, it stops once x is under 12; the
            // other side mirrors this.
            if (direction.x < 0)
            {
                anim.enabled = true;
                anim.SetBool(animWalk, true);
                if (transform.position.x >= PlayerController.PlayerPosition.x + 12)
                {
                    // Dividing by slow_Speed makes SetSlow(2) halve the walking speed.
                    transform.Translate(-Vector2.right * Speed * Time.deltaTime / slow_Speed);
                }
                else
                {
                    // On arrival the animator is disabled, then the PlayAnim call inside Attack
                    // re-enables it for the attack trigger. The timer is reset so the next attack
                    // comes timeToAttack seconds later.
                    anim.enabled = false;
                    isIdle = true;
                    anim.SetBool(animWalk, false);
                    Attack();
                    timeToAttackCount = timeToAttack;
                }
            }
            else
            {
                anim.enabled = true;
                anim.SetBool(animWalk, true);
                if (transform.position.x <= PlayerController.PlayerPosition.x - 12)
                {
                    transform.Translate(Vector2.right * Speed * Time.deltaTime / slow_Speed);
                }
                else
                {
                    anim.enabled = false;
                    isIdle = true;
                    anim.SetBool(animWalk, false);
                    Attack();
                    timeToAttackCount = timeToAttack;
                }
            }
        }
    }

    private void OnDestroy()
    {
        CancelInvoke();
    }

    public GameObject GetCurShield()
    {
        return cur_Shield;
    }

    public GameObject GetCurHat()
    {
        return cur_Hat;
    }

    /// <summary>
    /// Scales the attack timers and, through slow_Speed, the walking speed; SetNormal needs the
    /// same value to undo the timers.
    /// </summary>
    public void SetSlow(int slowValue)
    {
        slow_Speed = slowValue;
        timeToAttack *= slowValue;
        timeToAttackCount *= slowValue;
    }

    public void SetNormal(int slowValue)
    {
        slow_Speed = 1;
        timeToAttack /= slowValue;
        timeToAttackCount /= slowValue;
    }
}
