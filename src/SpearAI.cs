/*
 * Controls a ranged enemy that throws along an arc at the player and can patrol up and down. A
 * countdown in Update calls Attack, which rolls a weighted target. Shoot then tilts the upper body
 * toward a random launch angle, waits a second and triggers the Attack animation. ShootWeapon
 * fires with the stored target and angle. SetAttribute sets the movement and helmet flags, and
 * SetSlow and SetNormal scale the attack timers and patrol speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DemoObserver;

public class SpearAI : MonoBehaviour, IEnemy
{
    private float angle;
    [SerializeField]
    private float gravity;
    private Vector2 direction;
    private float minAngle;
    private Vector2 minMaxAngle;
    public Weapon e_Weapon;
    public Transform shootPoint;
    [SerializeField]
    private Transform bodyAbove;
    private Vector3 headPos;
    private Vector3 bodyPos;
    private Vector3 legPos;
    private Animator anim;
    public Vector3 keyPoint;
    private float minX, maxX;
    public Vector2 offset;
    private Vector3 target;
    private const string animAttack = "Attack";
    private Enemy enemy;
    public GameObject weapon;
    private float timeToAttackCount;
    private float timeToAttack = 4;
    private float maxSpeedAttack = 3;
    public bool isCanMove;
    public float Speed;
    public EnemyType type;
    private bool isUp = true;
    private Vector2 camSize;
    public bool isHasHelmet1;
    public bool isHasHelmet2;
    public GameObject hat1;
    public GameObject hat2;
    public float[] Percent;
    private GameObject cur_Shield;
    private GameObject cur_hat;
    private int slow_Speed = 1;
    // Start is called before the first frame update
    void Start()
    {
        camSize = Resolution.screenInWorldPoint;
        anim = GetComponent<Animator>();
        enemy = GetComponent<Enemy>();
        SetUpForEnemy();
    }

    // Update is called once per frame
    void Update()
    {
        // The first attack fires on the first frame; the interval then shrinks by 0.3 per attack
        // to a floor of 3 seconds.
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

        if (isCanMove)
        {
            Move();
        }
    }

    public void SetAttribute(bool isCanMove = false, bool isHasHelmet1 = false, bool isHasHelmet2 = false)
    {
        this.isCanMove = isCanMove;
        this.isHasHelmet1 = isHasHelmet1;
        this.isHasHelmet2 = isHasHelmet2;
        SetUpForEnemy();
    }

    private void SetUpForEnemy()
    {
        // Helmet 1 wins when both flags are set. With neither set, no hat is switched off here and
        // cur_hat keeps its previous value.
        if (isHasHelmet1)
        {
            hat1.SetActive(true);
            cur_hat = hat1;
        }
        else if (isHasHelmet2)
        {
            hat2.SetActive(true);
            cur_hat = hat2;
        }
        SetUp();
    }

    public void SetUp()
    {
        direction = (PlayerController.PlayerPosition - shootPoint.position).normalized;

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
            minMaxAngle = new Vector2(30, 50);
        }
        else
        {
            minMaxAngle = new Vector2(-30, -50);
        }
    }

    public void Attack()
    {
        // Rolls 1-99 against the three Percent weights as running sums. A roll above their total
        // aims at a random x in the miss range at the player's height.
        int index = Random.Range(1, 100);
        if (index <= Percent[0])
        {
            ShootTarget(headPos);
            target = headPos;
            return;
        }
        if (index <= Percent[1] + Percent[0])
        {
            ShootTarget(bodyPos);
            target = bodyPos;
            return;
        }
        if (index <= Percent[0] + Percent[1] + Percent[2])
        {
            ShootTarget(legPos);
            target = legPos;
            return;
        }
        float localX = Random.Range(minX, maxX);
        target = new Vector3(localX, PlayerController.PlayerPosition.y, 0);
        ShootTarget(target);
    }

    public void ShootTarget(Vector3 target)
    {
        StartCoroutine(Shoot(target));
    }

    IEnumerator WaitRotation(float angle)
    {
        // Rotates only halfway toward the target angle in a single step. The one-second wait then
        // delays the Attack animation, which Shoot triggers after this coroutine finishes.
        bodyAbove.localRotation = Quaternion.Lerp(bodyAbove.localRotation, Quaternion.Euler(0, 0, angle),0.5f);
        yield return new WaitForSeconds(1f);
    }

    IEnumerator Shoot(Vector3 target)
    {
        angle = Random.Range(minMaxAngle.x, minMaxAngle.y);
        yield return StartCoroutine(WaitRotation(angle));
        PlayAnim(animAttack);
    }

    public void PlayAnim(string animName)
    {
        // A dead spear enemy no longer starts the attack animation, even if a Shoot coroutine is
        // still waiting.
        if (!enemy.isDeath)
        {
            anim.enabled = true;
            anim.SetTrigger(animName);
        }
    }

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
        // A lerp factor of 1 snaps the upper body straight back to zero rotation.
        bodyAbove.localRotation = Quaternion.Lerp(bodyAbove.localRotation, Quaternion.Euler(0, 0, 0), 1f);
        anim.enabled = false;
        weapon.SetActive(true);
    }

    public void Move()
    {
        // Patrols between camSize.y - 3.5 and its negative, so a half-height of 5 gives bounds of
        // 1.5 and -1.5. Past the top, the first block sets isUp to false, so the second block
        // moves down in the same frame. Below the bottom, the second block's else sets isUp back
        // to true.
        if (transform.position.y <= camSize.y - 3.5f && isUp == true)
        {
            // Dividing by slow_Speed makes SetSlow(2) halve the patrol speed.
            transform.Translate(Vector2.up * Speed * Time.deltaTime / slow_Speed);
            isUp = true;
        }
        else
        {
            isUp = false;
        }

        if (transform.position.y >= -camSize.y + 3.5f && isUp == false)
        {
            transform.Translate(-Vector2.up * Speed * Time.deltaTime / slow_Speed);
            isUp = false;
        }
        else
        {
            isUp = true;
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
        return cur_hat;
    }

    /// <summary>
    /// SetNormal must receive the same value to undo the timer scaling.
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
