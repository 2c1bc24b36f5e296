using UnityEngine;

/// <summary>
/// Runs for its duration, sets the value between From and To at the keys' curve of the elapsed part
/// (the elapsed part itself without keys), then removes itself. A new tween of the same kind on an
/// object replaces the old one.
/// </summary>
public abstract class Tween<T> : MonoBehaviour
{
    protected T From;
    protected T To;
    float m_duration;
    float m_time;
    AnimationCurve m_curve;

    protected static void Add<TTween>(GameObject target, T from, T to, float duration, Keyframe[] keys) where TTween : Tween<T>, new()
    {
        var old = target.GetComponent<TTween>();
        if (old)
            Destroy(old);

        var tween = target.AddComponent<TTween>();
        tween.From = from;
        tween.To = to;
        tween.m_duration = duration;
        tween.m_curve = keys == null ? null : new AnimationCurve(keys);
    }

    private void Update()
    {
        m_time += Time.deltaTime;
        float part = System.Math.Min(m_time / m_duration, 1f);
        Apply(m_curve == null ? part : m_curve.Evaluate(part));
        if (part >= 1f)
            Destroy(this);
    }

    protected abstract void Apply(float k);
}
