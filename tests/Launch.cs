using System;
using System.IO;
using System.Linq;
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

    public static string Play(this Session session, params string[] lines)
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (var line in lines)
            {
                session.Run(line);
            }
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
