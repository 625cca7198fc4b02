/*
 * Holds one card's target local position and Euler rotation.
 */
using UnityEngine;

public class TransInfo
{
    public Vector2 localposition;
    public Vector3 localeuler;
    public TransInfo(Vector2 pos, Vector3 euler)
    {
        localposition = pos;
        localeuler = euler;
    }
}
