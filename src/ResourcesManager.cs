/*
 * Singleton holding a string-keyed object cache; ClearBuffer empties it and asks Unity to unload
 * assets that are no longer referenced.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourcesManager : MonoSingleton<ResourcesManager> {

    Dictionary<string, Object> buffMap = new Dictionary<string, Object>();

    public void ClearBuffer() 
    {
        buffMap.Clear();
        Resources.UnloadUnusedAssets();
    }
}
