// Stand-in for Unity's UnityEngine.SceneManagement: the scene list. The game is one scene, "Main",
// which holds every object; CreateScene adds empty runtime scenes and UnloadScene takes a scene
// out of the list (the first one left is the active scene). Objects are not moved between scenes.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly List<string> loaded = new List<string> { "Main" };

        internal static void Reset()
        {
            loaded.Clear();
            loaded.Add("Main");
        }

        public static int sceneCount { get { return loaded.Count; } }

        // Only "Main" is in the build.
        public static int sceneCountInBuildSettings { get { return 1; } }

        public static Scene GetActiveScene()
        {
            return new Scene { name = loaded.Count > 0 ? loaded[0] : "" };
        }

        public static Scene CreateScene(string sceneName)
        {
            if (loaded.Contains(sceneName))
                throw new ArgumentException("A scene named '" + sceneName + "' already exists.");
            loaded.Add(sceneName);
            return new Scene { name = sceneName };
        }

        // As in Unity, the last loaded scene cannot be unloaded.
        public static bool UnloadScene(string sceneName)
        {
            if (loaded.Count < 2) return false;
            return loaded.Remove(sceneName);
        }
    }
}
