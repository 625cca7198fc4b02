/*
 * Spins cards on a ring around a centre while the ring's radius swings between a minimum and a
 * maximum. OnStart spaces the cards evenly. Each frame then turns the parent anchor by a
 * speed-based step, also spins each card for the RotateSelf types, and resizes the ring. End is
 * requested once the summed rotation passes circleCount full turns.
 */
using UnityEngine;

public class CircleAnimator : BaseAnimator
{
    public enum Type
    {
        RotateAroundLocal = 0,
        RotateSelf1 = 1,
        RotateSelf2 = 2,
        None = 3
    }
    private Type type;
    private int count;
    public Vector2 center;
    public float radius = 50;
    private int circleCount = 3;
    private float angleSpeed = 120;
    private float totalangle;
    /// <summary>
    /// This field is shared: OnStart uses it as the spacing between cards and OnAnimator as the
    /// per-frame rotation step.
    /// </summary>
    private float deltaAngle;
    public float deltaradiu;
    public float minRadius;
    public float maxRadius;
    private bool larger;
    private Vector3 dirction;

    public CircleAnimator(Type type, int count, Vector2 center)
    {
        this.type = type;
        this.count = count;
        this.center = center;
        Init();
    }

    private void Init()
    {
        transInfoLists = new TransInfo[count];
        circleCount = A._instance.circleCout1;
        angleSpeed = A._instance.angleSpeed;
        totalangle = 0;
        radius = A._instance.radius1;
        deltaradiu = A._instance.deltaradiu1;
        minRadius = A._instance.minRadius1;
        maxRadius = A._instance.maxRadius1;
    }

    public override void OnStart(AnimatorCtrl ctrl)
    {
        deltaAngle = 360f / count;
        for (int i = 0; i < count; ++i)
        {
            // Points run clockwise from up, so with 4 cards card 0 sits at the right and card 3
            // back at the top.
            Vector2 point = Quaternion.Euler(0, 0, -deltaAngle * (i + 1)) * Vector3.up;
            if (type == Type.RotateSelf2)
            {
                transInfoLists[i] = new TransInfo(point * radius + center, new Vector3(0, 180, deltaAngle * (i + 1)));
            }
            else
            {
                transInfoLists[i] = new TransInfo(point * radius + center, new Vector3(0, 180, -deltaAngle * (i + 1)));
            }
        }
        ctrl.SetCardsPos();
    }

    private void CalTransInfo(AnimatorCtrl ctrl)
    {
        // The radius steps back and forth by deltaradiu each frame and shrinks first: with min 40,
        // max 60 and step 5, starting from 50 it goes 45, 40, then 45, 50 and so on.
        radius += larger ? deltaradiu : -deltaradiu;
        if (radius <= minRadius) larger = true;
        if (radius >= maxRadius) larger = false;
        switch (type)
        {
            case Type.RotateAroundLocal:
                for (int i = 0; i < count; ++i)
                {
                    // Each card's direction comes from its own local rotation, which keeps the
                    // cards on the ring at the current radius around center.
                    ctrl.cards[i].transform.localPosition = ctrl.cards[i].transform.localRotation * Vector3.up * radius + (Vector3)center;
                }
                break;
            case Type.RotateSelf1:
            case Type.RotateSelf2:
                for (int i = 0; i < count; ++i)
                {
                    // Keeps the card's direction from the parent's origin and sets its distance to
                    // the current radius.
                    dirction = ctrl.cards[i].transform.localPosition.normalized;
                    ctrl.cards[i].transform.localPosition = dirction * radius;
                }
                break;
        }
    }

    public override void OnAnimator(AnimatorCtrl ctrl)
    {
        // The last step is cut so the rotation adds up to exactly circleCount turns: with 3
        // circles, 1075 degrees done and a 10-degree step, only 5 degrees are turned.
        if (totalangle + angleSpeed * Time.deltaTime > circleCount * 360)
        {
            deltaAngle = circleCount * 360 - totalangle;
        }
        else
        {
            deltaAngle = angleSpeed * Time.deltaTime;
        }
        switch (type)
        {
            case Type.RotateAroundLocal:
                ctrl.parent.transform.Rotate(Vector3.forward, deltaAngle, Space.World);
                CalTransInfo(ctrl);
                break;
            case Type.RotateSelf1:
            case Type.RotateSelf2:
                ctrl.parent.transform.Rotate(Vector3.forward, deltaAngle, Space.World);
                for (int i = 0; i < count; ++i)
                {
                    ctrl.cards[i].transform.Rotate(Vector3.forward, deltaAngle, Space.World);
                }
                CalTransInfo(ctrl);
                break;
        }
        // Moves the last child to the front of the sibling order once per frame.
        ctrl.parent.transform.GetChild(ctrl.parent.transform.childCount - 1).SetAsFirstSibling();
        totalangle += angleSpeed * Time.deltaTime;
        if (totalangle > circleCount * 360)
        {
            ctrl.SetState(AnimatorCtrl.State.End);
        }
    }

    public override void OnEnd(AnimatorCtrl ctrl)
    {
        base.OnEnd(ctrl);
    }
}
