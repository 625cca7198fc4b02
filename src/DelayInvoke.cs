using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Runs an action after a delay in scaled game time, so a time scale of 0 holds it back.
/// </summary>
public static class DelayInvoke
{
    private class Runner : MonoBehaviour
    {
    }

    private static Runner runner;

    /// <summary>
    /// The coroutine runs on a runner object of its own that outlives scene loads and is made
    /// again once it has been destroyed.
    /// </summary>
    public static void delayDo(Action action, float seconds)
    {
        if (runner == null)
        {
            GameObject go = new GameObject("DelayInvoke");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
        runner.StartCoroutine(start(action, seconds));
    }

    public static IEnumerator start(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}
