/*
 * When active, this disables Game.instance in Awake, then in Start sets Game.cardTweenMove, calls
 * TestAnimationInit and asks Complete to run one animation, passing its type and sub-type as ints.
 * The public fields are tuning values that the animator constructors copy through the static
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class A : MonoBehaviour
{
    public static A _instance;

    public bool active;
    public AnimatorCtrl.Type animationtype;

    public float angleSpeed;
    public CircleAnimator.Type circleType;
    public Vector2 center;
    public int circleCout1;
    public float deltaradiu1;
    public float minRadius1;
    public float maxRadius1;
    public float radius1;

    public FourCircleAnimator.Type type;
    public Vector2[] centers;
    public int circleCout2;
    public float deltaradiu2;
    public float minRadius2;
    public float maxRadius2;
    public float radius2;

    public float radius3;
    public int time = 5;
    public float deltaTime = 0.5f;
    public WrapMode mode = WrapMode.Loop;

    private void Awake()
    {
        // This is set in Awake so animators built later can read their settings from it, which
        // means one must not be constructed before this runs.
        _instance = this;
        if (active)
        {
            Game.instance.enabled = false;
        }
    }

    private void Start()
    {
        if (!active) return;
        Game.cardTweenMove = true;
        Game.instance.TestAnimationInit();
        // Only Circle and FourCircle carry a sub-type; every other type sends 0.
        if (animationtype == AnimatorCtrl.Type.Circle)
        {
            Game.instance.Complete((int)animationtype, (int)circleType);
        }
        else if (animationtype == AnimatorCtrl.Type.FourCircle)
        {
            Game.instance.Complete((int)animationtype, (int)type);
        }
        else
        {
            Game.instance.Complete((int)animationtype, 0);
        }
    }
}
