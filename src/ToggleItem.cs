/*
 * Passes its id to callback only when the toggle turns on. Turn-off events are ignored.
 */
using System;
using UnityEngine;
public class ToggleItem : MonoBehaviour
{
    public int id;
    public Action<int> callback;

    public void onValueChange(bool state)
    {
        if(state && callback != null)
        {
            callback(id);
        }
    }
}
