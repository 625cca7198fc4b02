// Stand-in for GoKit (the "Go" tween library): Go.to, tweens, chains and their configs as far as
// Card.cs, SeqSinkAnchor.cs and TweenChainGUI.cs use them. Tweens really run: a hidden runner
// object advances every live tween by Time.deltaTime each frame and sets the target Transform.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GoEaseType { QuadIn }

public enum GoLoopType { PingPong }

public enum GoShakeType { Scale }

public class GoTweenConfig
{
    internal GoEaseType? ease;
    internal GoLoopType? loop;
    internal int iterations = 1;
    internal Vector3? shakeScale;
    internal int shakeFrameMod;
    internal Vector3? endEulers;
    internal Vector3? endPosition;
    internal bool positionRelative;

    /// <summary>The scale shakes around its start value by up to magnitude, changing every
    /// frameMod frames, dying down and ending on the start value.</summary>
    public GoTweenConfig shake(Vector3 magnitude, GoShakeType type, int frameMod, bool useLocalProperties)
    {
        shakeScale = magnitude;
        shakeFrameMod = frameMod;
        return this;
    }

    public GoTweenConfig setEaseType(GoEaseType easeType)
    {
        ease = easeType;
        return this;
    }

    public GoTweenConfig eulerAngles(Vector3 endValue)
    {
        endEulers = endValue;
        return this;
    }

    public GoTweenConfig position(Vector3 endValue, bool isRelative)
    {
        endPosition = endValue;
        positionRelative = isRelative;
        return this;
    }

    public GoTweenConfig setIterations(int iterations, GoLoopType loopType)
    {
        this.iterations = iterations;
        loop = loopType;
        return this;
    }
}

public class GoTweenCollectionConfig
{
    internal int iterations = 1;

    public GoTweenCollectionConfig setIterations(int iterations)
    {
        this.iterations = iterations;
        return this;
    }
}

public abstract class AbstractGoTween
{
    Action<AbstractGoTween> onComplete;

    public AbstractGoTween setOnCompleteHandler(Action<AbstractGoTween> onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    /// <summary>Runs dt seconds further; true once every iteration has finished.</summary>
    internal abstract bool advance(float dt);

    /// <summary>Back to the beginning, for a chain that plays again.</summary>
    internal abstract void restart();

    internal void complete()
    {
        if (onComplete != null) onComplete(this);
    }
}

public class GoTween : AbstractGoTween
{
    internal readonly object target;
    readonly float duration;
    readonly GoTweenConfig config;
    float elapsed;
    int frames;
    bool started;
    Vector3 startScale, startEulers, startPosition;

    public GoTween(object target, float duration, GoTweenConfig config)
    {
        this.target = target;
        this.duration = duration;
        this.config = config;
    }

    /// <summary>The target is a destroyed engine object.</summary>
    internal bool targetGone
    {
        get { return target is UnityEngine.Object && (UnityEngine.Object)target == null; }
    }

    internal override void restart()
    {
        elapsed = 0;
    }

    internal override bool advance(float dt)
    {
        if (targetGone) return true;
        Transform trans = target as Transform;
        if (!started)
        {
            started = true;
            if (trans != null)
            {
                startScale = trans.localScale;
                startEulers = trans.eulerAngles;
                startPosition = trans.position;
            }
        }
        elapsed += dt;
        frames++;
        float total = duration * config.iterations;
        bool done = elapsed >= total;
        if (trans != null) apply(trans, done ? total : elapsed, total, done);
        return done;
    }

    void apply(Transform trans, float time, float total, bool done)
    {
        // Progress within the current iteration, played backwards on odd ping-pong iterations.
        int iteration = duration > 0 ? Math.Min((int)(time / duration), config.iterations - 1) : config.iterations - 1;
        float p = duration > 0 ? Math.Min(1f, (time - iteration * duration) / duration) : 1f;
        if (config.loop == GoLoopType.PingPong && iteration % 2 == 1) p = 1f - p;
        if (config.ease == GoEaseType.QuadIn) p = p * p;

        if (config.endPosition.HasValue)
        {
            Vector3 end = config.positionRelative ? startPosition + config.endPosition.Value : config.endPosition.Value;
            trans.position = startPosition * (1f - p) + end * p;
        }
        if (config.endEulers.HasValue)
        {
            trans.eulerAngles = startEulers * (1f - p) + config.endEulers.Value * p;
        }
        if (config.shakeScale.HasValue && (done || config.shakeFrameMod <= 1 || frames % config.shakeFrameMod == 0))
        {
            // Four swings over the whole tween, shrinking to nothing at the end.
            float q = total > 0 ? time / total : 1f;
            trans.localScale = startScale + config.shakeScale.Value * (Mathf.Sin(q * 8f * Mathf.PI) * (1f - q));
        }
    }
}

/// <summary>Plays its tweens one after another, the whole list as often as its iterations say.
/// A chain starts playing when it is made.</summary>
public class GoTweenChain : AbstractGoTween
{
    readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();
    readonly int iterations;
    int current;
    int iteration;

    public GoTweenChain(GoTweenCollectionConfig config)
    {
        iterations = config.iterations;
        Go.add(this);
    }

    public GoTweenChain append(AbstractGoTween tween)
    {
        tweens.Add(tween);
        return this;
    }

    internal override void restart()
    {
        current = 0;
        iteration = 0;
        foreach (AbstractGoTween tween in tweens) tween.restart();
    }

    internal override bool advance(float dt)
    {
        if (current < tweens.Count && tweens[current].advance(dt))
        {
            tweens[current].complete();
            current++;
        }
        if (current < tweens.Count) return false;
        if (++iteration < iterations)
        {
            current = 0;
            foreach (AbstractGoTween tween in tweens) tween.restart();
            return false;
        }
        return true;
    }
}

public static class Go
{
    static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();
    static Runner runner;

    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        GoTween tween = new GoTween(target, duration, config);
        add(tween);
        return tween;
    }

    /// <summary>Drops the running tweens on target without calling their complete handlers.</summary>
    public static void killAllTweensWithTarget(object target)
    {
        tweens.RemoveAll(t => t is GoTween && ((GoTween)t).target == target);
    }

    internal static void add(AbstractGoTween tween)
    {
        // A new world (the old runner destroyed) starts with no tweens.
        if (runner == null)
        {
            tweens.Clear();
            GameObject go = new GameObject("GoKit");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
        tweens.Add(tween);
    }

    class Runner : MonoBehaviour
    {
        void Update()
        {
            foreach (AbstractGoTween tween in tweens.ToArray())
            {
                if (!tweens.Contains(tween) || !tween.advance(Time.deltaTime)) continue;
                tweens.Remove(tween);
                if (!(tween is GoTween) || !((GoTween)tween).targetGone) tween.complete();
            }
        }
    }
}

/// <summary>Base of GoKit's demo scripts; they keep the tween they made in _tween.</summary>
public class BaseDemoGUI : MonoBehaviour
{
    protected AbstractGoTween _tween;
}
