// Stand-in for the IvyCloud SDK, the game's leaderboard server: boards by name kept in memory,
// one local player (whose name other players may already hold), answers delivered a frame later
// from an IvyHttpHelper coroutine, so IvyHttpHelper.Instance.StopAllCoroutines() cancels them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public class IvyCloud
{
    static IvyCloud instance;

    public static IvyCloud Instance
    {
        get { return instance ?? (instance = new IvyCloud()); }
    }

    readonly IvyCloudSDK.WebAPI.Server server = new IvyCloudSDK.WebAPI.Server();

    /// <summary>Lets a test put another player on the server: the name counts as taken, and with
    /// a board the player also has that score on it.</summary>
    public static void AddOtherPlayer(string name, string board = null, long score = 0)
    {
        Instance.server.addOther(name, board, score);
    }

    public void SignInCloud(Action onSignedIn)
    {
        answer(s => onSignedIn());
    }

    /// <summary>"1" when the local player now has the name, "-1" when another player holds it.</summary>
    public void SubmitName(string name, Action<string> callback)
    {
        answer(callback, server.setName(name) ? "1" : "-1");
    }

    /// <summary>Keeps score as the local player's last score on board.</summary>
    public void SubmitScore(string board, long score, string extra = null, Action<string> callback = null)
    {
        server.setScore(board, score);
        answer(callback, "1");
    }

    /// <summary>JSON [{"r":rank,"n":name,"s":score}, ...]: the local player's own entry first
    /// (rank 0 and score 0 when it has none on the board), then the entries at places begin to
    /// end - 1 of the board sorted by score (ranks begin + 1 ...).</summary>
    public void RequestCloudLeaderBoardsData(string board, int begin, int end, bool ascending, Action<string> callback)
    {
        answer(callback, server.leaderBoard(board, begin, end, ascending));
    }

    static void answer(Action<string> callback, string text = null)
    {
        if (callback != null) IvyHttpHelper.Instance.StartCoroutine(deliver(callback, text));
    }

    static IEnumerator deliver(Action<string> callback, string text)
    {
        yield return null;
        callback(text);
    }
}

/// <summary>Runs the SDK's answers as coroutines on a hidden object made on first use.</summary>
public class IvyHttpHelper : MonoBehaviour
{
    static IvyHttpHelper instance;

    public static IvyHttpHelper Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("IvyHttpHelper");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<IvyHttpHelper>();
            }
            return instance;
        }
    }
}

namespace IvyCloudSDK.WebAPI
{
    /// <summary>The server's data: each board holds one score per player in the order they first
    /// scored; the local player is the entry with a null name.</summary>
    internal class Server
    {
        class Entry
        {
            public string player;
            public long score;
        }

        readonly Dictionary<string, List<Entry>> boards = new Dictionary<string, List<Entry>>();
        readonly HashSet<string> otherNames = new HashSet<string>();
        string localName = "";

        internal void addOther(string name, string board, long score)
        {
            otherNames.Add(name);
            if (board != null) entry(board, name).score = score;
        }

        internal bool setName(string name)
        {
            if (otherNames.Contains(name)) return false;
            localName = name;
            return true;
        }

        internal void setScore(string board, long score)
        {
            entry(board, null).score = score;
        }

        internal string leaderBoard(string board, int begin, int end, bool ascending)
        {
            List<Entry> entries;
            boards.TryGetValue(board, out entries);
            entries = entries ?? new List<Entry>();
            List<Entry> sorted = (ascending ? entries.OrderBy(e => e.score) : entries.OrderByDescending(e => e.score)).ToList();
            int own = sorted.FindIndex(e => e.player == null);
            List<object> rows = new List<object>();
            rows.Add(new { r = own + 1, n = localName, s = own < 0 ? 0 : sorted[own].score });
            for (int i = begin; i < Math.Min(end, sorted.Count); i++)
                rows.Add(new { r = i + 1, n = sorted[i].player ?? localName, s = sorted[i].score });
            return JsonConvert.SerializeObject(rows);
        }

        Entry entry(string board, string player)
        {
            List<Entry> entries;
            if (!boards.TryGetValue(board, out entries)) boards[board] = entries = new List<Entry>();
            Entry found = entries.Find(e => e.player == player);
            if (found == null) entries.Add(found = new Entry { player = player });
            return found;
        }
    }
}
