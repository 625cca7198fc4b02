// Stand-in for Unity's engine (UnityEngine): not Unity API — the driving surface for the host and the
// tests (core part): reset the world, run frames, press keys, click GUI buttons, pause, quit, assets.
// The pointer part is in UnityEngine.EventSystems.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Driver
    {
        static bool paused;
        static List<string> lastLabels = new List<string>();

        /// <summary>Set by Application.Quit().</summary>
        public static bool HasQuit { get; internal set; }

        /// <summary>Labels of the GUI.Button calls of the last frame.</summary>
        public static IReadOnlyList<string> GuiLabels => lastLabels;

        /// <summary>Messages of Debug.LogError and exceptions thrown by scripts (logged, as Unity does) since Reset.</summary>
        public static IReadOnlyList<string> Errors => Engine.errors;

        /// <summary>A fresh empty world; PlayerPrefs are read again from the current persistentDataPath.</summary>
        public static void Reset()
        {
            Engine.Clear();
            Resources.registered.Clear();
            Input.pending.Clear(); Input.down.Clear();
            Input.mousePosition = Vector3.zero;
            GUI.pendingClicks.Clear(); GUI.clicks.Clear(); GUI.labels = new List<string>();
            lastLabels = new List<string>();
            HasQuit = false;
            paused = false;
            Time.Reset();
            PlayerPrefs.Reload();
            SceneManagement.SceneManager.Reset();
            ResetPointer();
        }

        /// <summary>Implemented by the pointer part to clear its state on Reset.</summary>
        static partial void ResetPointer();

        /// <summary>Makes Random.Range repeatable.</summary>
        public static void Seed(int seed) => Random.rng = new System.Random(seed);

        /// <summary>Runs frames: Start, Update, coroutines, LateUpdate, OnGUI, then time advances by 1/60 s.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !HasQuit; i++)
            {
                Time.frameCount++;
                Input.down.UnionWith(Input.pending); Input.pending.Clear();
                GUI.clicks.AddRange(GUI.pendingClicks); GUI.pendingClicks.Clear();
                GUI.labels = new List<string>();

                Engine.StartPass();
                var all = Engine.behaviours.ToArray();
                Engine.UpdatePass(all, 0);
                Engine.ResumeCoroutines();
                Engine.UpdatePass(all, 1);
                Engine.UpdatePass(all, 2);

                lastLabels = GUI.labels;
                Input.down.Clear();
                GUI.clicks.Clear();
                Time.EndFrame();
            }
        }

        /// <summary>Step(ceil(seconds * 60)); while paused only realtimeSinceStartup advances.</summary>
        public static void Wait(float seconds)
        {
            if (paused) { Time.realTime += seconds; return; }
            Step((int)Math.Ceiling(seconds * 60 - 1e-4));
        }

        public static void PressKey(KeyCode key) => Input.pending.Add(key);
        public static void ClickGui(string label) => GUI.pendingClicks.Add(label);

        /// <summary>The app going to (true) or back from (false) the background: OnApplicationPause(paused) to every live behaviour.</summary>
        public static void Pause(bool paused)
        {
            Driver.paused = paused;
            Engine.SendAll("OnApplicationPause", paused);
        }

        /// <summary>A GameObject outside the scene (prefab / Resources object): it and everything under it never wakes and is not found.</summary>
        public static GameObject CreateAsset(string name, params Type[] components) => new GameObject(name, true, components);

        /// <summary>What Resources.Load(path) returns.</summary>
        public static void RegisterResource(string path, Object asset) => Resources.registered[path] = asset;
    }
}
