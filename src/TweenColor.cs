/*
 * Sets the object's Image colour by straight interpolation between two colours over the duration,
 * with no curve.
 */
using UnityEngine;
using UnityEngine.UI;

public class TweenColor : Tween<Color>
{
    public static void AddTween(GameObject target, Color from, Color to, float duration)
    {
        Add<TweenColor>(target, from, to, duration, null);
    }

    protected override void Apply(float k)
    {
        GetComponent<Image>().color = Color.LerpUnclamped(From, To, k);
    }
}
