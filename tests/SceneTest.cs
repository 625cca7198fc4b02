// Shared start for the tests: each test gets its own SOLITAIRE_DATA folder, the static state the
// scripts keep is put back as a fresh process has it, and the host's scene is built and driven.
using System;
using System.IO;
using System.Reflection;
using SolitaireHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest : IDisposable
{
    protected readonly string DataDir;
    protected SceneBuilder S;
    protected Commands C;

    protected SceneTest()
    {
        DataDir = Path.Combine(Path.GetTempPath(), "solitaire-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataDir);
        Environment.SetEnvironmentVariable("SOLITAIRE_DATA", DataDir);
        ResetStatics();
        Driver.Reset();
        Driver.Seed(282);
    }

    public void Dispose()
    {
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }

    /// <summary>A player that has already given a name and turned the daily reminder off, so
    /// the game deals at once.</summary>
    protected static void KnownPlayer()
    {
        LocalDB.Once();
        PlayerPrefs.SetInt("UpdateName", 1);
        PlayerPrefs.SetInt("HasName", 1);
        PlayerPrefs.SetInt("DailyPush", 0);
        PlayerPrefs.Save();
    }

    /// <summary>Builds the scene as the host does and lets the deal finish.</summary>
    protected void Start(SceneOptions options = null)
    {
        S = SceneBuilder.Build(options);
        C = new Commands(S);
        C.Settle();
    }

    /// <summary>Runs host commands, one per line, and returns the state printed after the last.</summary>
    protected string Run(params string[] lines)
    {
        string output = null;
        foreach (string line in lines) output = C.Run(line);
        return output;
    }

    /// <summary>Starts again on the same data, as the next launch of the app would.</summary>
    protected void Restart()
    {
        PlayerPrefs.Save();
        ResetStatics();
        Start();
    }

    protected CardAnchor Anchor(int i) { return S.Anchors[i]; }

    protected static void ResetStatics()
    {
        Set(typeof(LocalDB), "_hasInit", false);
        Set(typeof(Game), "instance", null);
        Set(typeof(Game), "firstStart", true);
        Set(typeof(Global), "instance", null);
        Set(typeof(Global), "dailydata", null);
        Set(typeof(Global), "playerName", string.Empty);
        ((System.Collections.IList)typeof(MsgFacade).GetField("mediators", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        Set(typeof(NetManager), "index", 0);
        foreach (string f in new[] { "myScore", "myMove", "myTime" }) Set(typeof(NetManager), f, 0);
        Set(typeof(CardAnchor), "cardScoreIdx", 0);
        Set(typeof(AnimatorCtrl), "_instance", null);
        Set(typeof(A), "_instance", null);
        Set(typeof(Localization), "texts", null);
        Set(typeof(IvyCloud), "instance", null);
        Set(typeof(RiseSdk), "instance", null);
    }

    static void Set(Type type, string field, object value)
    {
        FieldInfo f = type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        Assert.NotNull(f);
        f.SetValue(null, value);
    }
}
