/*
 * Pins the object's world Euler angles to those it had in Awake, either all of them or only the
 * selected axes, by rewriting them every frame.
 */
using UnityEngine;

public class FixedAxis : MonoBehaviour
{
    public bool fixAll = false;
    public bool fixX = false;
    public bool fixY = false;
    public bool fixZ = false;

    private Transform trans;
    private Vector3 originAngle = Vector3.zero;

    void Awake()
    {
        trans = transform;
        originAngle = trans.eulerAngles;
    }

    void Update()
    {
        if (fixAll)
        {
            trans.eulerAngles = originAngle;
        }
        else
        {
            // Axes that are not fixed keep this frame's value.
            Vector3 euler = trans.eulerAngles;
            if (fixX)
            {
                euler.x = originAngle.x;
            }
            if (fixY)
            {
                euler.y = originAngle.y;
            }
            if (fixZ)
            {
                euler.z = originAngle.z;
            }
            trans.eulerAngles = euler;
        }
    }
}
