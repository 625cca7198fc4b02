// Stand-in for RiseSdk, the ad, banner, share, rate and exit SDK: logs each request, keeps it in
// Calls (so the host and tests can see it) and quits the application on OnExit.
using System.Collections.Generic;
using UnityEngine;

public class RiseSdk
{
    static RiseSdk instance;

    public static RiseSdk Instance
    {
        get { return instance ?? (instance = new RiseSdk()); }
    }

    /// <summary>Every request received, e.g. "ShowAd passlevel", "ShowBanner 4", "Share".</summary>
    public readonly List<string> Calls = new List<string>();

    void log(string call)
    {
        Calls.Add(call);
        Debug.Log("RiseSdk: " + call);
    }

    public void Init() { log("Init"); }

    public void ShowAd(string tag) { log("ShowAd " + tag); }

    public void ShowBanner(int position) { log("ShowBanner " + position); }

    public void CloseBanner() { log("CloseBanner"); }

    public void Share() { log("Share"); }

    public void Rate() { log("Rate"); }

    public void OnExit()
    {
        log("OnExit");
        Application.Quit();
    }
}
