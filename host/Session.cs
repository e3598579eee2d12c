// The player's side of the host: runs typed commands, one per line, on the scene and its frame
// loop, and prints what a player would see. Everything goes to standard output, with the log.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Session
{
    /// <summary>
    /// Built once per session; every command and every report reads its root, canvas, panels and
    /// music.
    /// </summary>
    public readonly Scene scene;

    public Session()
    {
        scene = new Scene();
        // One frame runs before any command, so the first command already sees the scene after
        // that frame.
        World.RunFrame();
    }

    /// <summary>
    /// Runs one command line; false once the player quits.
    /// </summary>
    public bool Run(string line)
    {
        // A null separator splits on any whitespace, and empty entries are dropped, so "  click
        // Buy 2 " gives ["click", "Buy", "2"]; blank lines and lines starting with # return here
        // without being echoed.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return true;
        }
        Console.WriteLine("> " + line.Trim());
        try
        {
            switch (words[0])
            {
                case "click":
                    // N defaults to 1, so "click Buy" and "click Buy 1" press the same button.
                    Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
                    break;
                case "drag":
                    // All four coordinates are world units, read by Number with the invariant
                    // culture, so "drag 0 -1.5 2 3" parses the same in any locale.
                    Drag(new Vector2(Number(words[1]), Number(words[2])), new Vector2(Number(words[3]), Number(words[4])));
                    break;
                case "wait":
                    World.Run(Number(words[1]));
                    break;
                case "show":
                    Console.Write(Show());
                    break;
                case "seed":
                    UnityEngine.Random.InitState(int.Parse(words[1]));
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            Console.WriteLine("usage: click NAME [N] | drag X1 Y1 X2 Y2 | wait SECONDS | show | seed N | quit");
        }
        return true;
    }

    /// <summary>
    /// The end of a run: the engine's quit messages, then the scene is gone.
    /// </summary>
    public void Quit()
    {
        World.Quit();
    }

    /// <summary>
    /// A finger on the Nth active button of that name: the event system selects it and the click
    /// runs its listeners.
    /// </summary>
    void Click(string name, int n)
    {
        // GetComponentsInChildren skips inactive objects by default, so only active buttons are
        // counted, in hierarchy order; "click Buy 2" skips one match and takes the second. N of 0
        // or less skips nothing and takes the first.
        var button = scene.root.GetComponentsInChildren<Button>().Where(b => b.name == name).Skip(n - 1).FirstOrDefault();
        if (button == null)
        {
            Console.WriteLine("no active button " + name + (n > 1 ? " " + n : ""));
            return;
        }
        // The button is selected before its listeners run, as a pointer click on it would select
        // it. Any listener reading the current selection therefore sees this button; the frame
        // afterwards lets the game react.
        EventSystem.current.SetSelectedGameObject(button.gameObject);
        button.onClick.Invoke();
        World.RunFrame();
    }

    /// <summary>
    /// A press on empty space at the first world point, a move to the second over ten frames, and a
    /// release there.
    /// </summary>
    void Drag(Vector2 from, Vector2 to)
    {
        // Any selection left by an earlier click is cleared before the press starts.
        EventSystem.current.SetSelectedGameObject(null);
        Camera camera = Camera.main;
        // World points go through the main camera to screen points, and the true flag holds the
        // press for this first frame.
        Input.SetMouse(camera.WorldToScreenPoint(from), true);
        World.RunFrame();
        for (int i = 1; i <= 10; i++)
        {
            // Step i moves the fraction i/10 of the way. From (0, 0) to (2, 1), step 3 is at (0.6,
            // 0.3), and step 10 lands exactly on the end point.
            Input.SetMouse(camera.WorldToScreenPoint(from + (to - from) * (i / 10f)), true);
            World.RunFrame();
        }
        // The aim line is read while the press is still held, before the release below.
        LineRenderer aim = GameController.ins.line;
        if (aim.gameObject.activeInHierarchy)
        {
            Console.WriteLine("aim line from " + Point(aim.GetPosition(0)) + " to " + Point(aim.GetPosition(1)));
        }
        // The release happens at the end point, and one more frame processes it.
        Input.SetMouse(camera.WorldToScreenPoint(to), false);
        World.RunFrame();
    }

    /// <summary>
    /// Builds the whole text a player would see: active panels with their texts and icon counts,
    /// visible buttons, audio state, entities, then bullets, apples and effects that are in view.
    /// </summary>
    public string Show()
    {
        var text = new StringBuilder();
        // The counter is shared by all panels, so Buy numbers run on across panels instead of
        // restarting at each heading.
        int buy = 0;
        foreach (var panel in scene.panels.Where(p => p.activeInHierarchy))
        {
            text.AppendLine("== " + panel.name);
            ShowTexts(panel.transform, text, ref buy);
            // Icons that stand for a count, such as the two-player lives, as how many are shown.
            var icons = panel.transform.Cast<Transform>()
                .Where(t => t.gameObject.activeSelf && t.GetComponent<Image>() != null && t.GetComponent<Button>() == null && !scene.panels.Contains(t.gameObject));
            // Icons are direct children only, grouped by name; three active children named Heart
            // print "Heart: 3".
            foreach (var icon in icons.GroupBy(t => t.name))
            {
                text.AppendLine("  " + icon.Key + ": " + icon.Count());
            }
        }
        // Only active buttons under the canvas are listed, and those inside a shop row are left
        // out because their row already prints them. A button named Sound whose sprite is SoundOff
        // prints as "Sound(SoundOff)".
        var buttons = scene.canvas.GetComponentsInChildren<Button>()
            .Where(b => b.GetComponentInParent<ItemShop>() == null)
            .Select(b => b.image.sprite.name == b.name ? b.name : b.name + "(" + b.image.sprite.name + ")");
        text.AppendLine("buttons: " + string.Join(" ", buttons));
        // The mute flag is a private instance field, so it is read by reflection from the audio
        // manager's instance.
        bool mute = (bool)typeof(AudioManager).GetField("isMute", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AudioManager.instance);
        text.AppendLine("audio: sound " + (mute ? "off" : "on") + ", music " + (scene.music.isPlaying ? "playing" : "stopped"));
        // Every active entity is listed, without the in-view test that bullets and apples get.
        foreach (var entity in UnityEngine.Object.FindObjectsOfType<Entity>())
        {
            text.AppendLine(ShowEntity(entity));
        }
        foreach (var bullet in UnityEngine.Object.FindObjectsOfType<Bullet>().Where(b => InView(b.transform.position)))
        {
            // A bullet without r2 counts as stuck in its parent, for example "Spear at (1.0, 2.0)
            // in Enemy's Head". The owner name is left out when no Entity sits on or above that
            // parent.
            Transform stuck = bullet.r2 == null ? bullet.transform.parent : null;
            Entity wearer = stuck == null ? null : stuck.GetComponentInParent<Entity>();
            text.AppendLine(Name(bullet) + " at " + Point(bullet.transform.position) + (stuck == null ? "" : " in " + (wearer == null ? "" : Name(wearer) + "'s ") + stuck.name));
        }
        // Apples are found by the Apple tag on colliders, so each tagged collider in view gives
        // one line.
        foreach (var apple in UnityEngine.Object.FindObjectsOfType<Collider2D>().Where(c => c.CompareTag("Apple") && InView(c.transform.position)).Select(c => c.transform))
        {
            text.AppendLine("Apple at " + Point(apple.position) + (apple.parent == null ? "" : " on " + Name(apple.parent)));
        }
        // Only active direct children of the effect factory are listed, and the line is omitted
        // when there are none.
        var effects = EffectFactory.instance.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf);
        if (effects.Any())
        {
            text.AppendLine("effects: " + string.Join(" ", effects.Select(t => Name(t) + " at " + Point(t.position))));
        }
        return text.ToString();
    }

    /// <summary>
    /// The active texts under a panel, leaving nested panels to their own heading; a shop row is
    /// one line, numbered as `click Buy N` counts its button.
    /// </summary>
    void ShowTexts(Transform t, StringBuilder text, ref int buy)
    {
        // Iterating a Transform visits its direct children only, so deeper levels come from the
        // recursive call at the end.
        foreach (Transform child in t)
        {
            // Nested panels are skipped here because Show prints each active panel under its own
            // heading.
            if (!child.gameObject.activeInHierarchy || scene.panels.Contains(child.gameObject))
            {
                continue;
            }
            var row = child.GetComponent<ItemShop>();
            if (row != null)
            {
                string state = "equipped";
                // A row whose buy button is hidden prints as equipped and takes no number. A
                // visible one takes the next number, priced as the cost text plus the cost icon's
                // sprite name when that icon is active, or else as the button's text.
                if (row.btnBuy.gameObject.activeInHierarchy)
                {
                    buy++;
                    state = "Buy " + buy + ": " + (row.iconCost.gameObject.activeInHierarchy ? row.costText.text + " " + row.iconCost.sprite.name : row.btnText.text);
                }
                text.AppendLine("  [" + state + "] " + row.itemName.text + ": " + row.description.text);
                // A shop row's own children are not visited, so its texts appear only in this one
                // line.
                continue;
            }
            var label = child.GetComponent<Text>();
            if (label != null)
            {
                text.AppendLine("  " + child.name + ": " + label.text);
            }
            // Children of a label are visited too, so texts nested under other texts are still
            // printed.
            ShowTexts(child, text, ref buy);
        }
    }

    /// <summary>
    /// One line per entity: its name without "(Clone)", its position to one decimal, head and body
    /// health, then controller, shield, enemy extras and player inventory where each is present.
    /// </summary>
    static string ShowEntity(Entity entity)
    {
        Vector3 p = entity.transform.position;
        string line = string.Format(CultureInfo.InvariantCulture, "{0} at ({1:0.0}, {2:0.0}): head {3}, body {4}{5}",
            entity.name.Replace("(Clone)", ""), p.x, p.y, entity.aboveHealth, entity.belowHealth, entity.isDeath ? ", dead" : "");
        // The one-player controller, or a two-player side's, with the shield it comes back with.
        var controller = entity.GetComponents<MonoBehaviour>().FirstOrDefault(c => c is PlayerController || c is LeftPlayerController || c is RightPlayerController);
        if (controller != null)
        {
            line += controller.enabled ? ", input on" : ", input off";
        }
        // GetComponentsInChildren includes the entity itself, so a shield component on the entity
        // also counts.
        if (entity.GetComponentsInChildren<BlueRotationEnergy>().Any())
        {
            line += "; energy shield";
        }
        var enemy = entity.GetComponent<Enemy>();
        if (enemy != null)
        {
            // What the wave gave it: its armour, the mage's staff, moving and being slowed by ice.
            var extras = enemy.GetComponentsInChildren<IArmor>().Select(a => (Component)a)
                .Select(a => a.GetComponent<SpriteRenderer>().sprite.name).ToList();
            var mage = enemy.GetComponent<MageAI>();
            if (mage != null)
            {
                extras.AddRange(mage.staffs.Where(s => s.activeSelf).Select(s => s.name));
            }
            // The field is looked up on the AI's runtime type; when that type has no isCanMove
            // field, "moving" is never added.
            var moving = enemy.ai.GetType().GetField("isCanMove", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (moving != null && (bool)moving.GetValue(enemy.ai))
            {
                extras.Add("moving");
            }
            if (enemy.ice.activeSelf)
            {
                extras.Add("iced");
            }
            line += extras.Count > 0 ? "; " + string.Join(", ", extras) : "";
        }
        var inventory = entity.GetComponent<Inventory>();
        if (inventory != null)
        {
            // The booster is the name of the first script found on or under the shield point, or
            // "none" when there is none.
            var booster = inventory.shieldPoint.GetComponentsInChildren<MonoBehaviour>().Select(b => b.name.Replace("(Clone)", "")).FirstOrDefault();
            line += "; spear " + inventory.spear1.sprite.name + " (" + PlayerState.var_Bullet + ")"
                + ", helmet " + (inventory.helmetSprite.sprite == null ? "none" : inventory.helmetSprite.sprite.name) + " (" + PlayerState.var_Helmet + ")"
                + ", booster " + (booster ?? "none");
            var effects = entity.GetComponentsInChildren<ParticleSystem>().Select(e => e.name);
            line += effects.Any() ? "; effect " + string.Join(" ", effects) : "";
            // When several throw flags are set, ThreePow wins over ExpShoot, which wins over
            // XuyenShoot.
            string next = PlayerState.isThreePow ? "ThreePow" : PlayerState.isExp ? "ExpShoot" : PlayerState.isXuyen ? "XuyenShoot" : null;
            line += next != null ? "; next throw " + next : "";
        }
        return line;
    }

    /// <summary>
    /// Whether a point is in the view; what falls out of it is no longer shown.
    /// </summary>
    static bool InView(Vector3 p)
    {
        // The test is symmetric about the world origin, with bounds included. With
        // screenInWorldPoint (3, 5), the point (3.0, -4.9) is in view and (3.1, 0) is not.
        return Mathf.Abs(p.x) <= Resolution.screenInWorldPoint.x && Mathf.Abs(p.y) <= Resolution.screenInWorldPoint.y;
    }

    static string Name(Component c)
    {
        return c.name.Replace("(Clone)", "");
    }

    static string Point(Vector3 p)
    {
        // Two coordinates to one decimal with the invariant culture, so (1.26, -2.04) prints
        // "(1.3, -2.0)" in any locale.
        return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", p.x, p.y);
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }
}
