/*
 * Reports every UI raycast location on its object as invalid, and turns itself off in Awake.
 */
using UnityEngine;

public class IgnoreUIEvent : MonoBehaviour, ICanvasRaycastFilter {
    void Awake()
    {
        enabled = false;
    }

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        return false;
    }
}
