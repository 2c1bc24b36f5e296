/*
 * Moves the local position between two points; with keys, curve values outside 0 to 1 overshoot,
 * since interpolation is unclamped.
 */
using UnityEngine;

public class TweenPosition : Tween<Vector3>
{
    public static void AddTween(GameObject target, Vector3 from, Vector3 to, float duration, Keyframe[] keys = null)
    {
        Add<TweenPosition>(target, from, to, duration, keys);
    }

    protected override void Apply(float k)
    {
        transform.localPosition = Vector3.LerpUnclamped(From, To, k);
    }
}
