// The program's start, doing the engine's part: loads the saved progress, builds the scene, runs
// the typed commands from standard input until `quit` or the end of the input, then saves.
using System;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Where PlayerPrefs are kept, in the working directory.
    /// </summary>
    public const string PrefsFile = "playerprefs.json";

    public static void Main()
    {
        PlayerPrefs.Load(PrefsFile);
        var session = new Session();
        string line;
        while ((line = Console.ReadLine()) != null && session.Run(line))
        {
        }
        session.Quit();
        PlayerPrefs.SaveTo(PrefsFile);
    }
}
