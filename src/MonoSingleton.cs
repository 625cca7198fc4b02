/*
 * Gives each subclass T a single shared instance. GetInstance returns the cached instance if there
 * is one; otherwise it looks for an existing T in the scene, and failing that adds T to a game
 * object named after the type, creating that object if none exists. Destroying any T clears the
 * cache.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T> {

    protected static T _instance = null;

    static MonoSingleton()
    {
    }

    public static T GetInstance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType(typeof(T)) as T;

            if (FindObjectsOfType(typeof(T)).Length > 1)
            {
                Debug.LogError("There are more than one instance of" + typeof(T).Name);

                return _instance;
            }

            if (_instance == null)
            {
                string instanceName = typeof(T).Name;

				GameObject g = GameObject.Find (instanceName);

				if (g == null) {

					Debug.Log (instanceName + "is creating....");

					g = new GameObject (instanceName);
				}

                _instance = g.AddComponent<T>();
            }
        }
        return _instance;
    }

    void OnDestroy()
    {
        _instance = null;
    }
}
