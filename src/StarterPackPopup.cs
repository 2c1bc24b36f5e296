/*
 * Starter pack popup: Open pops the panel in over a dimming fader. Both closing and buying fade
 * and shrink the panel and then deactivate it; only buying then opens the collection view.
 */
using UnityEngine;
using System.Collections;
using FMODUnity;

public class StarterPackPopup : MonoBehaviour
{
    public GameObject ButtonInvoke;
    public CollectionScrollButton CollectionButton;
    public GameObject Root;
    public UnityEngine.UI.Image Fader;

    public void OnPackBought()
    {
        StartCoroutine(BoughtCoroutine(true));
    }

    public void ClosePopup()
    {
        RuntimeManager.PlayOneShot("event:/UI/UI_Gen_NO_Clic");
        StartCoroutine(BoughtCoroutine(false));
    }

    IEnumerator BoughtCoroutine(bool OpenCollection = false)
    {
        TweenAlpha.AddTween(Fader.gameObject, 0.5f, 0, 0.1f);
        TweenScale.AddTween(Root, Root.transform.localScale, Vector3.zero, 0.2f);
        // Waits past the 0.2 s shrink, so Root is hidden only after it reaches zero scale.
        yield return new WaitForSeconds(0.3f);
        Root.SetActive(false);
        if (OpenCollection)
        {
            CollectionButton.OnClic();
        }
    }

    public void Open()
    {
        RuntimeManager.PlayOneShot("event:/UI/UI_Gen_Clic");
        TweenScale.AddTween(ButtonInvoke, 0.85f * Vector3.one, Vector3.one, 0.15f);
        Root.SetActive(true);
        StartCoroutine(OpenCoroutine());
    }

    IEnumerator OpenCoroutine()
    {
        // Starts from zero so the delayed scale-up grows from nothing.
        Root.transform.localScale = Vector3.zero;
        yield return new WaitForSeconds(0.2f);
        // The curve overshoots to 1.2 at 80% of the tween before settling at 1.
        System.Collections.Generic.List<Keyframe> frames = new System.Collections.Generic.List<Keyframe>();
        frames.Add(new Keyframe(0, 0));
        frames.Add(new Keyframe(0.8f, 1.2f));
        frames.Add(new Keyframe(1, 1));
        TweenAlpha.AddTween(Fader.gameObject, 0, 0.5f, 0.2f);
        TweenScale.AddTween(Root, Root.transform.localScale, Vector3.one, 0.1f, frames.ToArray());
    }
}
