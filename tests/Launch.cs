using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Starts the host's scene as the program does and runs command lines through its session,
/// returning what they print.
/// </summary>
static class Launch
{
    /// <summary>
    /// A first launch: no saved progress.
    /// </summary>
    public static Session First()
    {
        PlayerPrefs.DeleteAll();
        return Again();
    }

    /// <summary>
    /// A later launch on the progress kept so far.
    /// </summary>
    public static Session Again()
    {
        World.Reset();
        // A new process starts the game's static state afresh; the rolls are seeded, so that a
        // test runs the same alone or after others.
        UnityEngine.Random.InitState(0);
        PlayerState.hit_Combo = 0;
        PlayerState.head_Combo = 0;
        PlayerState.isThreePow = PlayerState.isExp = PlayerState.isXuyen = false;
        PlayerState.showFullCount = 0;
        return new Session();
    }

    /// <summary>
    /// A later launch with one saved figure set, as earlier runs would leave it.
    /// </summary>
    public static Session With(string key, int value)
    {
        First();
        PlayerPrefs.SetInt(key, value);
        return Again();
    }

    /// <summary>
    /// A later launch wearing this spear and helmet, as the shop would have saved them.
    /// </summary>
    public static Session Wearing(int spear, int helmet)
    {
        First();
        PlayerPrefs.SetInt("Current Spear", spear);
        PlayerPrefs.SetInt("Bullet", (int)Catalogue.Spears().spears[spear].type);
        PlayerPrefs.SetInt("Current Helmet", helmet);
        PlayerPrefs.SetInt("HELMET", (int)Catalogue.Helmets().hats[helmet].type);
        return Again();
    }

    /// <summary>
    /// The drag that throws the player's spear through this point: it leaves the shoot point at
    /// maxForce × fixedDeltaTime under the stand-in's gravity, on the lower arc, against the drag.
    /// </summary>
    public static string Throw(Vector3 target)
    {
        var player = PlayerController.instance;
        var shootPoint = (Transform)typeof(PlayerController).GetField("shootPoint", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(player);
        Vector3 from = shootPoint.position;
        double v = player.maxForce * Time.fixedDeltaTime, g = -Physics2D.gravity.y;
        double dx = target.x - from.x, dy = target.y - from.y;
        double angle = Math.Atan((v * v - Math.Sqrt(v * v * v * v - g * (g * dx * dx + 2 * dy * v * v))) / (g * dx));
        return string.Format(CultureInfo.InvariantCulture, "drag -5 0 {0:0.0000} {1:0.0000}", -5 - 3 * Math.Cos(angle), -3 * Math.Sin(angle));
    }

    /// <summary>
    /// A projectile of this type from this point, thrown with the players' force along this
    /// direction.
    /// </summary>
    public static void Shoot(WeaponType type, Vector2 from, Vector2 direction)
    {
        var weapon = ScriptableObject.CreateInstance<Weapon>();
        weapon.type = type;
        var point = new GameObject("From").transform;
        point.position = from;
        weapon.NormalShoot(point, -direction, 1500);
    }

    /// <summary>
    /// Where a part (Head, Body or Leg) of an enemy or the player stands.
    /// </summary>
    public static Vector3 Part(this GameObject who, string layer)
    {
        return who.GetComponentsInChildren<Collider2D>().First(c => c.gameObject.layer == LayerMask.NameToLayer(layer)).transform.position;
    }

    /// <summary>
    /// An enemy of this kind built by EnemyFactory for a wave whose extras are set by the caller,
    /// then moved to the given point; the spawner counts it alive, as it counts its own.
    /// </summary>
    public static GameObject Spawn(EnemyPrefabType kind, float x, float y, Action<TurnInfor> extras = null)
    {
        var turn = ScriptableObject.CreateInstance<TurnInfor>();
        turn.enemies = new List<EnemyInfor> { new EnemyInfor { type = kind, percentExist = 1 } };
        turn.spear = new SpearEnemy();
        turn.bow = new BowEnemy();
        turn.staff = new StaffEnemy();
        turn.sword = new SwordEnemy();
        extras?.Invoke(turn);
        GameObject enemy = EnemyFactory.instance.GetObject(turn);
        enemy.transform.position = new Vector3(x, y);
        UnityEngine.Object.FindObjectsOfType<EnemySpawner>()[0].currentEnemyCount++;
        return enemy;
    }

    /// <summary>
    /// The first enemy of the run that is alive.
    /// </summary>
    public static GameObject Enemy()
    {
        return UnityEngine.Object.FindObjectsOfType<Enemy>().First(e => !e.isDeath).gameObject;
    }

    public static string Play(this Session session, params string[] lines)
    {
        return Logged(() =>
        {
            foreach (var line in lines)
            {
                session.Run(line);
            }
        });
    }

    /// <summary>
    /// What the game prints while it does this, such as the log of a death dealt by the test.
    /// </summary>
    public static string Logged(Action action)
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// The shown shop rows, in order.
    /// </summary>
    public static string[] Rows(this Session session)
    {
        return session.Show().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("[")).ToArray();
    }

    /// <summary>
    /// Clicks the Buy button of the row that shows this item.
    /// </summary>
    public static string Buy(this Session session, string item)
    {
        string row = session.Rows().Single(r => r.Contains("] " + item + ":"));
        return session.Play("click Buy " + Regex.Match(row, @"^\[Buy (\d+)").Groups[1].Value);
    }

    /// <summary>
    /// The shown line that starts with this text, such as "Coins:" or "Player at".
    /// </summary>
    public static string Line(this Session session, string start)
    {
        return session.Show().Split('\n').Select(l => l.Trim()).First(l => l.StartsWith(start));
    }
}
