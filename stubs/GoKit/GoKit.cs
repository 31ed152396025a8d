// Stand-in for GoKit (tween library): Go, GoTween, GoTweenConfig, GoTweenChain, tween properties, Transform.scaleTo.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Every ease type runs linear in this stand-in; the names are kept for the callers.
public enum GoEaseType { Linear, SineIn, SineOut, SineInOut, CubicIn, CubicOut, CubicInOut, CircOut, ExpoOut, BackIn, BackOut, BounceIn, BounceOut, BounceInOut }
public enum GoLoopType { RestartFromBeginning, PingPong }
public enum GoTweenState { Running, Paused, Complete, Destroyed }

// Runs the tweens once per frame on the engine's frame driver.
public static class Go
{
    static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();
    static IDisposable hook;
    static GameObject anchor; // destroyed by Engine.Reset, which also drops the frame hook

    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        var tween = new GoTween(target, duration, config);
        addTween(tween);
        return tween;
    }

    public static void addTween(AbstractGoTween tween)
    {
        if (anchor == null)
        {
            // First use, or the engine was reset: the old hook and tweens are gone.
            tweens.Clear();
            hook?.Dispose();
            anchor = new GameObject("GoKit");
            UnityEngine.Object.DontDestroyOnLoad(anchor);
            hook = Engine.EveryFrame(update);
        }
        if (tween.state == GoTweenState.Paused) tween.state = GoTweenState.Running;
        if (!tweens.Contains(tween)) tweens.Add(tween);
    }

    internal static void removeTween(AbstractGoTween tween) => tweens.Remove(tween);

    // Live GoTweens animating the target, including those inside chains.
    public static List<GoTween> tweensWithTarget(object target)
    {
        var found = new List<GoTween>();
        foreach (var tween in tweens)
            foreach (var t in tween is GoTweenChain chain ? chain.tweens : new List<AbstractGoTween> { tween })
                if (t is GoTween g && g.isLive && ReferenceEquals(g.target, target)) found.Add(g);
        return found;
    }

    // Destroys the target's tweens and every chain that animates it.
    public static void killAllTweensWithTarget(object target)
    {
        foreach (var tween in tweens.ToArray())
            if (tween is GoTweenChain chain ? chain.tweens.Any(t => t is GoTween g && ReferenceEquals(g.target, target))
                : ReferenceEquals(((GoTween)tween).target, target))
                tween.destroy();
    }

    static void update()
    {
        foreach (var tween in tweens.ToArray())
        {
            // Time.deltaTime is applied as is; GoKit's tweens also scale it by their own
            // timeScale, which this stub does not have.
            try { if (tween.state == GoTweenState.Running) tween.advance(Time.deltaTime); }
            catch (Exception e) { tween.destroy(); Debug.LogException(e); }
            if (!tween.isLive) tweens.Remove(tween);
        }
    }
}

public abstract class AbstractGoTween
{
    protected Action<AbstractGoTween> onComplete;
    public GoTweenState state { get; internal set; } = GoTweenState.Paused;
    public float totalElapsedTime { get; protected set; }
    public abstract float totalDuration { get; }
    internal bool isLive => state == GoTweenState.Running || state == GoTweenState.Paused;

    public void setOnCompleteHandler(Action<AbstractGoTween> onComplete) { this.onComplete = onComplete; }

    public void play() { if (isLive) Go.addTween(this); }

    public void destroy() { state = GoTweenState.Destroyed; Go.removeTween(this); }

    // Moves on by dt. When the tween ends it returns the time left over (state Complete, handler called),
    // or state Destroyed when its target is gone; while it runs it returns -1.
    internal abstract float advance(float dt);

    protected float finish(float left)
    {
        state = GoTweenState.Complete;
        totalElapsedTime = totalDuration;
        onComplete?.Invoke(this);
        return left;
    }
}

public class GoTween : AbstractGoTween
{
    public object target { get; }
    public float duration { get; }
    readonly GoTweenConfig config;
    readonly List<AbstractTweenProperty> properties;
    List<Action<float>> setters; // made on the first frame, from the target's values then

    public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
    {
        this.target = target;
        this.duration = duration;
        this.config = config;
        properties = new List<AbstractTweenProperty>(config.tweenProperties);
        this.onComplete = onComplete ?? config.onCompleteHandler;
    }

    public List<AbstractTweenProperty> allTweenProperties() => new List<AbstractTweenProperty>(properties);

    // Infinite for iterations < 0.
    public override float totalDuration => config.iterations < 0 ? float.PositiveInfinity : duration * config.iterations;

    static bool alive(object target) =>
        !(target is UnityEngine.Object o) || (o != null && !(o is Component c && c.gameObject == null));

    internal override float advance(float dt)
    {
        if (!alive(target)) { destroy(); return -1; }
        if (setters == null) setters = properties.Select(p => p.prepare(target, config.isFrom)).ToList();
        totalElapsedTime += dt;
        if (totalElapsedTime >= totalDuration)
        {
            // An even number of ping-pong runs ends back at the start.
            set(config.loopType == GoLoopType.PingPong && config.iterations % 2 == 0 ? 0f : 1f);
            return finish(totalElapsedTime - totalDuration);
        }
        int run = duration > 0f ? (int)(totalElapsedTime / duration) : 0;
        float t = duration > 0f ? totalElapsedTime / duration - run : 1f;
        set(config.loopType == GoLoopType.PingPong && run % 2 == 1 ? 1f - t : t);
        return -1;
    }

    void set(float t) { foreach (var s in setters) s(t); }
}

// Runs its tweens one after another.
public class GoTweenChain : AbstractGoTween
{
    internal readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();
    int current;

    public GoTweenChain append(AbstractGoTween tween)
    {
        Go.removeTween(tween);
        tweens.Add(tween);
        return this;
    }

    public override float totalDuration => tweens.Sum(t => t.totalDuration);

    internal override float advance(float dt)
    {
        for (; current < tweens.Count; current++)
        {
            var tween = tweens[current];
            if (tween.state == GoTweenState.Destroyed) continue; // destroyed on its own: skipped
            float left = tween.advance(dt);
            if (tween.state == GoTweenState.Destroyed) { destroy(); return -1; } // its target is gone
            if (left < 0f) { totalElapsedTime += dt; return -1; }
            totalElapsedTime += dt - left;
            dt = left;
        }
        return finish(dt);
    }
}

public class GoTweenConfig
{
    public readonly List<AbstractTweenProperty> tweenProperties = new List<AbstractTweenProperty>();
    public int iterations = 1;
    public GoLoopType loopType;
    public GoEaseType easeType;
    public bool isFrom;
    public Action<AbstractGoTween> onCompleteHandler;

    public GoTweenConfig addTweenProperty(AbstractTweenProperty property) { tweenProperties.Add(property); return this; }
    public GoTweenConfig scale(float endValue, bool isRelative = false) => scale(new Vector3(endValue, endValue, endValue), isRelative);
    public GoTweenConfig scale(Vector3 endValue, bool isRelative = false) => addTweenProperty(new ScaleTweenProperty(endValue, isRelative));
    public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false) => addTweenProperty(new PositionTweenProperty(endValue, isRelative, true));
    public GoTweenConfig localRotation(Vector3 endValue, bool isRelative = false) => addTweenProperty(new RotationTweenProperty(endValue, isRelative, true));
    public GoTweenConfig localEulerAngles(Vector3 endValue, bool isRelative = false) => addTweenProperty(new EulerAnglesTweenProperty(endValue, isRelative, true));
    public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false) => addTweenProperty(new ColorTweenProperty(propertyName, endValue, isRelative));
    public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false) => addTweenProperty(new FloatTweenProperty(propertyName, endValue, isRelative));
    public GoTweenConfig setEaseType(GoEaseType easeType) { this.easeType = easeType; return this; }
    public GoTweenConfig setIterations(int iterations, GoLoopType loopType) { this.iterations = iterations; this.loopType = loopType; return this; }
    public GoTweenConfig setIsFrom() { isFrom = true; return this; }
    public GoTweenConfig setOnCompleteHandler(Action<AbstractGoTween> onComplete) { onCompleteHandler = onComplete; return this; }
}

// A property keeps only its end value, so one config may start several tweens.
public abstract class AbstractTweenProperty
{
    protected readonly bool isRelative;
    protected AbstractTweenProperty(bool isRelative) { this.isRelative = isRelative; }

    // Reads the start from the target and returns the setter for time t (0 start, 1 end).
    internal abstract Action<float> prepare(object target, bool isFrom);

    protected Action<float> between<T>(T current, T endValue, bool isFrom, Func<T, T, T> add, Func<T, T, float, T> lerp, Action<T> set)
    {
        T end = isRelative ? add(current, endValue) : endValue;
        T a = isFrom ? end : current, b = isFrom ? current : end;
        return t => set(lerp(a, b, t));
    }

    // The named property (or field) of the target, read and written by reflection.
    protected static (Func<object> get, Action<object> set) member(object target, string name)
    {
        var p = target.GetType().GetProperty(name);
        if (p != null) return (() => p.GetValue(target), v => p.SetValue(target, v));
        var f = target.GetType().GetField(name) ?? throw new MissingMemberException(target.GetType().Name, name);
        return (() => f.GetValue(target), v => f.SetValue(target, v));
    }
}

public abstract class AbstractVector3TweenProperty : AbstractTweenProperty
{
    readonly Vector3 endValue;
    protected readonly bool local;
    protected AbstractVector3TweenProperty(Vector3 endValue, bool isRelative, bool local) : base(isRelative) { this.endValue = endValue; this.local = local; }
    protected abstract Vector3 get(Transform t);
    protected abstract void set(Transform t, Vector3 v);

    internal override Action<float> prepare(object target, bool isFrom)
    {
        var transform = (Transform)target;
        return between(get(transform), endValue, isFrom, (a, b) => a + b,
            Vector3.Lerp, v => set(transform, v));
    }
}

public class ScaleTweenProperty : AbstractVector3TweenProperty
{
    public ScaleTweenProperty(Vector3 endValue, bool isRelative = false) : base(endValue, isRelative, true) { }
    protected override Vector3 get(Transform t) => t.localScale;
    protected override void set(Transform t, Vector3 v) => t.localScale = v;
}

public class PositionTweenProperty : AbstractVector3TweenProperty
{
    public PositionTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalPosition = false) : base(endValue, isRelative, useLocalPosition) { }
    protected override Vector3 get(Transform t) => local ? t.localPosition : t.position;
    protected override void set(Transform t, Vector3 v) { if (local) t.localPosition = v; else t.position = v; }
}

// Rotation given as Euler angles, interpolated angle by angle.
public class RotationTweenProperty : AbstractVector3TweenProperty
{
    public RotationTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalRotation = false) : base(endValue, isRelative, useLocalRotation) { }
    protected override Vector3 get(Transform t) => local ? t.localEulerAngles : t.eulerAngles;
    protected override void set(Transform t, Vector3 v) { if (local) t.localEulerAngles = v; else t.rotation = Quaternion.Euler(v); }
}

public class EulerAnglesTweenProperty : AbstractVector3TweenProperty
{
    public EulerAnglesTweenProperty(Vector3 endValue, bool isRelative = false, bool useLocalEulers = false) : base(endValue, isRelative, useLocalEulers) { }
    protected override Vector3 get(Transform t) => local ? t.localEulerAngles : t.eulerAngles;
    protected override void set(Transform t, Vector3 v) { if (local) t.localEulerAngles = v; else t.rotation = Quaternion.Euler(v); }
}

// A Color property found by name on the target (e.g. Graphic.color).
public class ColorTweenProperty : AbstractTweenProperty
{
    readonly string propertyName;
    readonly Color endValue;
    public ColorTweenProperty(string propertyName, Color endValue, bool isRelative = false) : base(isRelative) { this.propertyName = propertyName; this.endValue = endValue; }

    internal override Action<float> prepare(object target, bool isFrom)
    {
        var p = member(target, propertyName);
        return between((Color)p.get(), endValue, isFrom, (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a),
            Color.Lerp,
            v => p.set(v));
    }
}

// A float property found by name on the target (e.g. CanvasGroup.alpha).
public class FloatTweenProperty : AbstractTweenProperty
{
    readonly string propertyName;
    readonly float endValue;
    public FloatTweenProperty(string propertyName, float endValue, bool isRelative = false) : base(isRelative) { this.propertyName = propertyName; this.endValue = endValue; }

    internal override Action<float> prepare(object target, bool isFrom)
    {
        var p = member(target, propertyName);
        return between((float)p.get(), endValue, isFrom, (a, b) => a + b, (a, b, t) => a + (b - a) * t, v => p.set(v));
    }
}

public static class GoKitTweenExtensions
{
    public static GoTween scaleTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false) =>
        Go.to(self, duration, new GoTweenConfig().scale(endValue, isRelative));
}
