/*
 * Singleton that starts a coroutine to fetch a path with WWW, waits for the request to finish, and
 * logs an error if it failed.
 */
using UnityEngine;
using System.Collections;

public class StreamingAssetsLoad : MonoSingleton<StreamingAssetsLoad>
{
    public void LoadStreamingAssets(string path)
    {
        StartCoroutine(LoadPicture(path));
    }

    IEnumerator LoadPicture(string path)
    {
        WWW www = new WWW(path);
        yield return www;

        if (www.error != null)
        {
            Debug.LogError(path + " Load error " + www.error);
        }      
    }
}
