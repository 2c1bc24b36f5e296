/*
 * A click plays a sound, shrinks the button to 0.85 and tweens it back over 0.15 s, then opens
 * Collection.
 */
using FMODUnity;
using UnityEngine;

public class CollectionScrollButton : MonoBehaviour
{
    public CollectionRoot Collection;

    public void OnClic()
    {
        RuntimeManager.PlayOneShot("event:/UI/UI_Gen_Clic");
        TweenScale.AddTween(gameObject, 0.85f * Vector3.one, Vector3.one, 0.15f);
        Collection.Open();
    }
}
