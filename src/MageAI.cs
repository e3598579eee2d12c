/*
 * Controls a ranged enemy that lobs projectiles at the player. Update counts down an attack timer.
 * Attack rolls a weighted target, Shoot picks a launch angle and triggers the Attack animation,
 * and ShootWeapon fires using the target and angle those steps stored. SetAttribute makes it plain
 * or one of three variants, each shown by its own staff: teleporting, shielded or two-ball. SetUp
 * caches the player's head, body and leg positions and a miss range, so these reflect where the
 * player stood when it last ran.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DemoObserver;

public class MageAI : MonoBehaviour, IEnemy
{
    private float angle;
    [SerializeField]
    private float gravity;
    private Vector2 direction;
    private float minAngle;
    private Vector2 minMaxAngle;
    public Weapon e_Weapon;
    private Vector3 headPos;
    private Vector3 bodyPos;
    private Vector3 legPos;
    public Transform shootPoint;
    private Vector3 target;
    private float minX, maxX;
    public Vector2 offset;
    private float timeToAttackCount;
    private float timeToAttack = 4;
    private float maxSpeedAttack = 3;
    public EnemyType type;
    public bool isCanTelePort;
    public bool isHasShield;
    public bool isTwoBall;
    private Vector3 lastPosition;
    public GameObject shield;
    public float blindTime;
    private float blindTimeCount;
    public GameObject teleportAnim;
    private Animator anim;
    private const string animAttack = "Attack";
    public List<GameObject> staffs;
    private Enemy enemy;
    private GameObject cur_Shield;
    private GameObject cur_Hat;
    private int slow_Speed;
    public float[] Percent;
    // Start is called before the first frame update

    void Start()
    {
        // Seconds until the next teleport; starting at 1 makes the first jump come one second in.
        blindTimeCount = 1;
        lastPosition = transform.position;
        anim = GetComponent<Animator>();
        enemy = GetComponent<Enemy>();
        SetUp();
    }

    // Update is called once per frame
    void Update()
    {
        // timeToAttackCount starts at 0, so the first attack fires on the first frame. Each attack
        // then shortens the interval by 0.3 down to maxSpeedAttack: 4, 3.7, 3.4, 3.1, then 3.
        if (timeToAttackCount <= 0)
        {
            Attack();
            timeToAttack -= 0.3f;
            if(timeToAttack <= maxSpeedAttack)
            {
                timeToAttack = maxSpeedAttack;
            }
            timeToAttackCount = timeToAttack;
        }
        else
        {
            timeToAttackCount -= Time.deltaTime;
        }

        if (isCanTelePort)
        {
            Move();
        }
    }

    /// <summary>
    /// Flags are checked in the order teleport, shield, two-ball, and only the first true one picks
    /// the staff. staffs needs four entries, with index 0 the plain one. SetUp runs again so that
    /// the shield flag is applied.
    /// </summary>
    public void SetAttribute(bool isCanTeleport = false, bool isHasShield = false, bool isTwoBall = false)
    {
        this.isCanTelePort = isCanTeleport;
        this.isHasShield = isHasShield;
        this.isTwoBall = isTwoBall;
        if(!isCanTeleport && !isHasShield && !isTwoBall)
        {
            staffs[0].SetActive(true);
            staffs[1].SetActive(false);
            staffs[2].SetActive(false);
            staffs[3].SetActive(false);
        }
        else if (isCanTeleport)
        {
            staffs[0].SetActive(false);
            staffs[1].SetActive(true);
            staffs[2].SetActive(false);
            staffs[3].SetActive(false);
        }
        else if (isHasShield)
        {
            staffs[0].SetActive(false);
            staffs[1].SetActive(false);
            staffs[2].SetActive(true);
            staffs[3].SetActive(false);
        }
        else
        {
            staffs[0].SetActive(false);
            staffs[1].SetActive(false);
            staffs[2].SetActive(false);
            staffs[3].SetActive(true);
        }
        SetUp();
    }

    public GameObject GetCurShield()
    {
        return cur_Shield;
    }

    public GameObject GetCurHat()
    {
        return cur_Hat;
    }

    IEnumerator StartShield()
    {
        yield return new WaitForSeconds(0.1f);
        shield.SetActive(true);
    }

    public void SetUp()
    {
        direction = (PlayerController.PlayerPosition - shootPoint.position).normalized;
        if (isHasShield)
        {
            shield.SetActive(true);
            cur_Shield = shield;
        }

        // Builds the miss range around the player's x: offset.x extends it on the side away from
        // the mage and offset.y on the side toward it. With player x 0 and offset (4, 2), a mage
        // to the right gets -4..2 and one to the left gets -2..4.
        if (direction.x < 0)
        {
            minX = PlayerController.PlayerPosition.x - offset.x;
            maxX = PlayerController.PlayerPosition.x + offset.y;
        }
        else
        {
            maxX = PlayerController.PlayerPosition.x + offset.x;
            minX = PlayerController.PlayerPosition.x - offset.y;
        }

        minAngle = -Vector2.SignedAngle(direction, Vector2.right);
        SetMinMaxAngle(direction);

        headPos = PlayerController.instance.head.position;
        bodyPos = PlayerController.instance.body.position;
        legPos = PlayerController.instance.leg.position;
    }

    /// <summary>
    /// The angle band depends on which side the player is on. ShootWeapon later passes 180 minus
    /// the rolled angle, so 40 becomes 140 and -40 becomes 220.
    /// </summary>
    public void SetMinMaxAngle(Vector2 direction)
    {
        minAngle = -Vector2.SignedAngle(direction, Vector2.right);
        if (direction.x < 0)
        {
            minMaxAngle = new Vector2(30, 50);
        }
        else
        {
            minMaxAngle = new Vector2(-30, -50);
        }
    }

    public void Attack()
    {
        // Random.Range with ints excludes the top value, so the roll is 1 to 99, compared against
        // the three Percent weights as running sums. With Percent {20, 30, 10}: 1-20 aims at the
        // head, 21-50 at the body, 51-60 at the legs, and 61-99 at a random x in the miss range at
        // the player's height.
        int index = Random.Range(1, 100);
        if (index <= Percent[0])
        {
            ShootTarget(headPos);
            // target is stored after ShootTarget. That order works because Shoot only rolls the
            // angle and starts the animation, and ShootWeapon reads the field later.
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

        float localX = Random.Range(minX, maxX);
        target = new Vector3(localX, PlayerController.PlayerPosition.y, 0);
        ShootTarget(target);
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

    public void ShootWeapon()
    {
        AudioManager.instance.PlayAudio(AudioType.Attack);
        if (!enemy.isDeath)
        {
            if (!isTwoBall)
            {
                e_Weapon.TargetShoot(shootPoint.position, target, 180 - angle, gravity);
            }
            else
            {
                e_Weapon.TargetShoot(shootPoint.position, target, 180 - angle, gravity);
                // The second projectile aims 5 units left of the first target.
                e_Weapon.TargetShoot(shootPoint.position, target - new Vector3(5, 0), 180 - angle, gravity);
            }
        }
    }

    public void Move()
    {
        if (isCanTelePort)
        {
            if (blindTimeCount <= 0)
            {
                GameObject teleportEffect = Instantiate(teleportAnim, transform.position, transform.rotation);
                Destroy(teleportEffect, 0.5f);
                // Teleports alternate. Away from the start position the mage returns there; at the
                // start position it jumps 0-3 units right and 5-6 units up.
                if (transform.position != lastPosition)
                {
                    transform.position = lastPosition;
                }
                else
                {
                    transform.position = GetNextPosition();
                }
                blindTimeCount = blindTime;
            }
            else
            {
                blindTimeCount -= Time.deltaTime;
            }
        }
    }

    public void OnEndAnimation()
    {
        anim.enabled = false;
    }

    private Vector2 GetNextPosition()
    {
        float xValue = Random.Range(0.0f, 3.0f);
        float yValue = Random.Range(5.0f, 6.0f);
        return transform.position + new Vector3(xValue, yValue);
    }

    private void OnDestroy()
    {
        CancelInvoke();
    }

    /// <summary>
    /// SetNormal must get the same value to undo this. SetSlow(2) turns a 3-second interval into 6,
    /// and SetNormal(2) brings it back to 3.
    /// </summary>
    public void SetSlow(int slowValue)
    {
        slow_Speed = slowValue;
        blindTimeCount *= slowValue;
        blindTime *= slowValue;
        timeToAttack *= slowValue;
        timeToAttackCount *= slowValue;
    }

    public void SetNormal(int slowValue)
    {
        slow_Speed = 1;
        blindTimeCount /= slowValue;
        blindTime /= slowValue;
        timeToAttack /= slowValue;
        timeToAttackCount /= slowValue;
    }
}
