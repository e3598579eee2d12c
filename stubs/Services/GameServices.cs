// Stand-in for the game-services sign-in and leaderboards (GameServices): sign-in always succeeds,
// submitted scores are kept per board in memory, and showing a board logs it, best first.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeaderboardNames
{
    leaderboard_top_solo_player
}

public class GameServices
{
    static GameServices instance;

    readonly Dictionary<LeaderboardNames, List<long>> boards = new Dictionary<LeaderboardNames, List<long>>();
    LeaderboardNames lastBoard;

    public static GameServices Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameServices();
            }
            return instance;
        }
    }

    public void LogIn(Action<bool> callback)
    {
        Debug.Log("GameServices: signed in");
        if (callback != null)
        {
            callback(true);
        }
    }

    public void SubmitScore(long score, LeaderboardNames leaderboard, Action<bool> callback)
    {
        if (!boards.TryGetValue(leaderboard, out var scores))
        {
            scores = new List<long>();
            boards[leaderboard] = scores;
        }
        scores.Add(score);
        lastBoard = leaderboard;
        Debug.Log("GameServices: score " + score + " submitted to " + leaderboard);
        if (callback != null)
        {
            callback(true);
        }
    }

    /// <summary>
    /// Logs the board that was last submitted to, best score first.
    /// </summary>
    public void ShowLeaderboadsUI()
    {
        var scores = boards.TryGetValue(lastBoard, out var kept) ? new List<long>(kept) : new List<long>();
        scores.Sort((a, b) => b.CompareTo(a));
        Debug.Log("GameServices: " + lastBoard + ": " + string.Join(", ", scores));
    }
}
