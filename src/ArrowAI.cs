/*
 * Drives a ranged enemy that repeatedly aims at the player, tilts its upper body to a random
 * angle, plays an attack animation and fires its weapon from animation events. Update counts down
 * an attack timer that shortens after each shot, and can also move the enemy up and down.
 * SetAttribute sets up the apple and shields, then SetUp caches the player's head, body and leg
 * positions and a miss range, so shots aim where the player was at setup. Shoot waits on a
 * rotation coroutine before triggering the animation, whose events call ShootWeapon and then
 * OnEndAnimation, while SetSlow and SetNormal scale the timers and movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArrowAI : MonoBehaviour, IEnemy
{
    float angle;
    [SerializeField]
    float gravity;
    Vector2 direction;
    float minAngle;
    Vector2 minMaxAngle;
    public Weapon e_Weapon;
    public Transform shootPoint;
    [SerializeField]
    private Transform bodyAbove;
    Vector3 headPos, bodyPos, legPos, target;
    float minX, maxX;
    public Vector2 offset;

    /// <summary>
    /// Gap between attacks. It starts at 4 seconds and drops by 0.3 after each attack fired from
    /// Update, stopping at maxSpeedAttack.
    /// </summary>
    private float timeToAttack = 4f;
    /// <summary>
    /// Countdown to the next attack. It starts at 0, so the first attack fires on the first Update.
    /// </summary>
    float timeToAttackCount;
    private bool isCanMove;
    public float Speed;

    private float maxSpeedAttack = 3;
    private bool isHasApple;
    private bool isHasShield1;
    private bool isHasShield2;

    public EnemyType type;

    Vector2 camSize;
    bool isUp = true;

    public GameObject apple;
    public GameObject shield1;
    public GameObject shield2;
    [SerializeField]
    private Transform applePoint;
    private GameObject appleGO;

    private const string animAttack = "Attack";
    private Animator anim;
    private Enemy enemy;

    public GameObject weapon;

    GameObject cur_Shield;
    GameObject cur_Hat;

    /// <summary>
    /// Divides movement speed and multiplies the attack timers while slowed; 1 means normal speed.
    /// </summary>
    int slow_Speed = 1;
    /// <summary>
    /// Hit chances for head, body and leg, summed in order and checked against the 1 to 99 roll in
    /// Attack, so at least three entries are needed.
    /// </summary>
    public float[] Percent;


    void Start()
    {
        camSize = Resolution.screenInWorldPoint;
        anim = GetComponent<Animator>();
        enemy = GetComponent<Enemy>();
        SetUp();
    }

    void Update()
    {
        if (timeToAttackCount <= 0f)
        {
            Attack();
            // The gap runs 3.7, 3.4 and 3.1, then 2.8 is clamped back to 3, so from the fourth
            // attack on the gap stays 3 seconds.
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
        if (isCanMove)
        {
            Move();
        }
    }

    public GameObject GetCurShield()
    {
        return cur_Shield;
    }

    public GameObject GetCurHat()
    {
        return cur_Hat;
    }

    public void SetAttribute(bool isCanMove = false, bool isHasApple = false, bool isHasShield1 = false, bool isHasShield2 = false)
    {
        this.isCanMove = isCanMove;
        this.isHasApple = isHasApple;
        this.isHasShield1 = isHasShield1;
        this.isHasShield2 = isHasShield2;

        SetUpForEnemy();
        SetUp();
        
    }

    private void SetUpForEnemy()
    {
        if (isHasApple)
        {
            appleGO = Instantiate(apple);
            appleGO.transform.position = applePoint.position;
        }
        if (isHasShield1)
        {
            shield1.SetActive(true);
            cur_Shield = shield1;
        }
        else if (isHasShield2)
        {
            shield2.SetActive(true);
            cur_Shield = shield2;
        }
        else
        {
            shield1.SetActive(false);
            shield2.SetActive(false);
        }
    }

    public void SetUp()
    {
        direction = (PlayerController.PlayerPosition - shootPoint.position).normalized;
        // offset.x always stretches the miss range past the player on the side away from the
        // shooter, and offset.y stretches it back toward the shooter; the branch only swaps which
        // end each one sets.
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
        // These positions are copied once, so later player movement is not followed until SetUp
        // runs again.
        headPos = PlayerController.instance.head.position;
        bodyPos = PlayerController.instance.body.position;
        legPos = PlayerController.instance.leg.position;
    }

    public void SetMinMaxAngle(Vector2 direction)
    {
        minAngle = -Vector2.SignedAngle(direction, Vector2.right);
        if (direction.x < 0)
        {
            // Aiming left uses a tilt of 25 to 40 degrees, and aiming right uses the mirrored
            // negative range.
            minMaxAngle = new Vector2(25f, 40f);
        }
        else
        {
            minMaxAngle = new Vector2(-25f, -40);
        }
    }

    public void Attack()
    {
        // Integer Random.Range leaves out the upper bound, so rand is 1 to 99. With Percent {20,
        // 30, 10}, 1-20 hits the head, 21-50 the body, 51-60 the leg, and 61-99 picks a random x
        // between minX and maxX at the player's height.
        int rand = UnityEngine.Random.Range(1, 100);
        if (rand <= Percent[0])
        {
            ShootTarget(headPos);
            // ShootWeapon reads this field, not the coroutine argument. It is set after the
            // coroutine's first yield, which comes a full second before the attack animation is
            // triggered.
            target = headPos;
            return;
        }
        if (rand <= Percent[1] + Percent[0])
        {
            ShootTarget(bodyPos);
            target = bodyPos;
            return;
        }
        if (rand <= Percent[0] + Percent[1] + Percent[2])
        {
            ShootTarget(legPos);
            target = legPos;
            return;
        }
        float r = UnityEngine.Random.Range(minX, maxX);
        target = new Vector3(r, PlayerController.PlayerPosition.y, 0.0f);
        ShootTarget(target);
    }

    public void ShootTarget(Vector3 target)
    {
        StartCoroutine(Shoot(target));
    }

    IEnumerator WaitRotation(float angle)
    {
        // A single Lerp with t = 0.5 moves the body only halfway to the chosen angle; the
        // one-second wait then holds back the attack trigger.
        bodyAbove.localRotation = Quaternion.Lerp(bodyAbove.localRotation, Quaternion.Euler(0, 0, angle), 0.5f);
        yield return new WaitForSeconds(1f);
    }

    IEnumerator Shoot(Vector3 target)
    {
        // ShootWeapon later reuses this angle as a launch angle of 180 minus angle.
        angle = UnityEngine.Random.Range(minMaxAngle.x, minMaxAngle.y);
        yield return StartCoroutine(WaitRotation(angle));
        PlayAnim(animAttack);
    }

    public void PlayAnim(string animName)
    {
        if (!enemy.isDeath)
        {
            // OnEndAnimation turns the animator off between attacks, so it is turned back on
            // before each trigger.
            anim.enabled = true;
            anim.SetTrigger(animName);
        }
    }

    //Called in Animation
    public void ShootWeapon()
    {
        AudioManager.instance.PlayAudio(AudioType.Attack);
        if (!enemy.isDeath)
        {
            e_Weapon.TargetShoot(shootPoint.position, target, 180 - angle, gravity);
        }
    }

    public void OnEndAnimation()
    {
        // Lerp with t = 1 returns the target, so this snaps the upper body straight back to zero
        // rotation.
        bodyAbove.localRotation = Quaternion.Lerp(bodyAbove.localRotation, Quaternion.Euler(0, 0, 0), 1);
        anim.enabled = false;
        weapon.SetActive(true);
    }

    public void Move()
    {
        //khu trn
        if (transform.position.y <= camSize.y - 4f && isUp)
        {
            // Moves up and down between points 4 units inside the top and bottom of the camera
            // area. When a bound is passed, isUp flips, and the second block can move the enemy
            // down in the same frame the first one turns it around. With slow_Speed at 2, each
            // frame covers half the distance.
            transform.Translate(Vector2.up * Speed * Time.deltaTime / slow_Speed);
            isUp = true;
        }
        else
        {
            isUp = false;
        }
        //khu di
        if (transform.position.y >= -camSize.y + 4f && !isUp)
        {
            transform.Translate(-Vector2.up * Speed * Time.deltaTime / slow_Speed);
            isUp = false;
        }
        else
        {
            isUp = true;
        }

    }

    public void SetUpAppleOnDead()
    {
        if (appleGO != null && appleGO.activeInHierarchy)
        {
            // The Rigidbody2D lets the apple fall when its holder dies, but only while it is still
            // active.
            appleGO.AddComponent<Rigidbody2D>();
        }
    }

    private void OnDestroy()
    {
        CancelInvoke();
    }

    public void SetSlow(int slowValue)
    {
        slow_Speed = slowValue;
        // Scales both the gap and the running countdown, so a 3.7 second gap becomes 7.4 while
        // slowed. SetNormal has to get the same value to undo this.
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
