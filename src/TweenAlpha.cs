using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the object's CanvasGroup, else the alpha of its image's or text's colour.
/// </summary>
public class TweenAlpha : Tween<float>
{
    public static void AddTween(GameObject target, float from, float to, float duration)
    {
        Add<TweenAlpha>(target, from, to, duration, null);
    }

    protected override void Apply(float k)
    {
        float alpha = From + (To - From) * k;
        var group = GetComponent<CanvasGroup>();
        var graphic = GetComponent<Graphic>();
        if (group)
        {
            group.alpha = alpha;
        }
        else if (graphic)
        {
            graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, alpha);
        }
    }
}
