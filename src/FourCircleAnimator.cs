/*
 * Lays count cards in rings of 13 around the given centers, with card i on ring i/13, and then
 * spins each card about its own z axis until a total of circleCount full turns. Init reads radius,
 * turn count and angular speed from A._instance, replacing the field defaults. OnStart fills
 * transInfoLists and then calls ctrl.SetCardsPos, so the positions must exist before that call.
 * OnAnimator rotates every card by the same per-frame angle and switches the controller to End
 * once the turns are used up.
 */
using UnityEngine;

public class FourCircleAnimator : BaseAnimator
{
    public float radius = 50f;
    private Type type;
    private int count;

    private int circleCount = 3;
    
    public enum Type
    {
        RotateSelf1,

        RotateSelf2,

        None
    }

    public FourCircleAnimator(Type type,int count,Vector2[] centers)
    {
        this.type = type;
        this.count = count;
        this.centers = centers;
        Init();
    }

    void Init()
    {
        transInfoLists = new TransInfo[count];
        circleCount = A._instance.circleCout2;
        angleSpeed = A._instance.angleSpeed;
        totalangle = 0;
        radius = A._instance.radius2;
    }

    public Vector2[] centers;
    float totalangle;
    float deltaAngle;
    float angleSpeed = 120f;
    public override void OnStart( AnimatorCtrl ctrl)
    {
        // With count 52 this is about 27.7 degrees, so the 13 slots of a ring cover 360 degrees.
        deltaAngle = 360f / this.count * 4;
        for (int i = 0; i < this.count; i++)
        {
            // Steps clockwise from straight up; slot i % 13 + 1 puts a ring's first card one step
            // past the top.
            Vector2 pos = Quaternion.Euler(0, 0, -deltaAngle * ( i % 13 + 1)) * Vector3.up;
            if (type == Type.RotateSelf2)
            {
                // The two types differ only in the sign of each card's starting z tilt.
                transInfoLists[i] = new TransInfo(pos * radius + centers[i/13], new Vector3(0, 180, deltaAngle  * (i + 1)));
            }
            else
            {
                transInfoLists[i] = new TransInfo(pos * radius + centers[i/13], new Vector3(0, 180, -deltaAngle * (i + 1)));
            }
            
        }

        ctrl.SetCardsPos();
    }


    public override void OnAnimator(AnimatorCtrl ctrl)
    {
        // The last step is cut so the total rotation lands exactly on circleCount * 360. With 3
        // turns, a total of 1078 and a step of 4, it turns only 2.
        if (totalangle + angleSpeed * Time.deltaTime > circleCount * 360)
        {
            deltaAngle = circleCount * 360 - totalangle;
        }
        else
        {
            deltaAngle = angleSpeed * Time.deltaTime;
        }
        for (int i = 0; i < this.count; i++)
        {
            switch (this.type)
            {
                case Type.RotateSelf1:
                    {
                        // Both types spin in the same direction here.
                        ctrl.cards[i].transform.Rotate(Vector3.forward, deltaAngle);
                    }
                    break;
                case Type.RotateSelf2:
                    {
                        ctrl.cards[i].transform.Rotate(Vector3.forward, deltaAngle);
                    }
                    break;
            }
        }

        // The total grows by the full step, not the clamped one, so the frame that crosses the
        // limit ends the animation.
        if ((totalangle+= angleSpeed * Time.deltaTime) > circleCount * 360)
        {
            ctrl.SetState(AnimatorCtrl.State.End);
        }
    }

    public override void OnEnd(AnimatorCtrl ctrl)
    {
        base.OnEnd(ctrl);
    }
}
