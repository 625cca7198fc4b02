/*
 * Fans cards out one after another along an Archimedean spiral. OnStart stacks every card at the
 * origin. The first OnAnimator call stamps staggered start times, and later calls place each
 * started card by its normalised progress, which sets both the turn count and, through the curve,
 * the base radius. End is requested once the last card has run for half the duration.
 */
using UnityEngine;

public class ArchimedeanSpiralAnimator : BaseAnimator
{
    private const float PI = 3.1415926f;
    private int count;
    public float radius;
    private float[] startTimes;
    private float clampTime;
    private float clamp;
    private bool start;
    public WrapMode wrapmode = WrapMode.Once;
    public int time = 5;
    public float deltaTime = 0.5f;
    public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);

    public ArchimedeanSpiralAnimator(int count)
    {
        this.count = count;
        Init();
    }

    private void Init()
    {
        transInfoLists = new TransInfo[count];
        radius = A._instance.radius3;
        startTimes = new float[count];
        clampTime = 0;
        deltaTime = A._instance.deltaTime;
        time = A._instance.time;
        wrapmode = A._instance.mode;
    }

    public override void OnStart(AnimatorCtrl ctrl)
    {
        for (int i = 0; i < count; ++i)
        {
            transInfoLists[i] = new TransInfo(Vector2.zero, new Vector3(0, 180, 0));
        }
        ctrl.SetCardsPos();
    }

    private void CalTransInfo(AnimatorCtrl ctrl)
    {
        for (int i = 0; i < count; ++i)
        {
            // Cards whose start time has not yet arrived keep their last position.
            if (Time.time > startTimes[i])
            {
                clamp = Clamp(i);
                // With time 5 and radius 100, progress 0.5 gives 2.5 turns and a base radius of 50
                // on the linear curve, so r is 175 and the card sits at (-175, 0).
                ctrl.cards[i].transform.localPosition = ArchimedeanSpiral(clamp * time, curve.Evaluate(clamp) * radius);
            }
        }
    }

    private Vector3 ArchimedeanSpiral(float turns, float baseRadius)
    {
        Vector3 vec3 = Vector3.zero;
        // Radius grows with the turn count: baseRadius 50 at 2 turns gives 150.
        float r = baseRadius * (1 + turns);
        vec3.x = r * Mathf.Cos(turns * 2 * PI);
        vec3.y = r * Mathf.Sin(turns * 2 * PI);
        return vec3;
    }

    private float Clamp(int id)
    {
        float value = Time.time - startTimes[id];
        float ret = 0;
        // Once keeps growing past 1 after time seconds, Loop restarts from 0 every time seconds
        // and PingPong runs back down; any other mode gives 0.
        switch (wrapmode)
        {
            case WrapMode.Once:
            case WrapMode.Default:
                ret = value / time;
                break;
            case WrapMode.Loop:
                ret = Mathf.Repeat(value, time) / time;
                break;
            case WrapMode.PingPong:
                ret = Mathf.PingPong(value, time) / time;
                break;
        }
        return ret;
    }

    public override void OnAnimator(AnimatorCtrl ctrl)
    {
        if (!start)//初始化时间
        {
            start = true;
            startTimes[0] = Time.time;
            for (int i = 1; i < count; ++i)
            {
                // Card i starts i * deltaTime after the first, so with deltaTime 0.5 card 3 starts
                // at 1.5 s.
                startTimes[i] = startTimes[i - 1] + deltaTime;
            }
        }
        else
        {
            CalTransInfo(ctrl);
        }
        // With 52 cards, deltaTime 0.5 and time 5, the last card starts at 25.5 s and End comes
        // after 28 s.
        if (Time.time > startTimes[count - 1] + time * 0.5f)
        {
            ctrl.SetState(AnimatorCtrl.State.End);
        }
    }
}
