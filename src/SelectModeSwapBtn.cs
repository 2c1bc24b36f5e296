using FMODUnity;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SelectModeSwapBtn : MonoBehaviour
{
    public Button StoryButton;
    public Button EndlessButton;
    public bool IsLeftButton;

    private Vector3 m_finalPosition;
    public void Awake()
    {
        m_finalPosition = StoryButton.transform.localPosition;
    }

    public void OnClic()
    {
        StartCoroutine(ClicCoroutine());
        
    }

    public IEnumerator ClicCoroutine()
    {
        int offset;
        if (IsLeftButton)
            offset = -1;
        else
            offset = 1;


        RectTransform storyTransform = StoryButton.GetComponent<RectTransform>();
        RectTransform endlessTransform = EndlessButton.GetComponent<RectTransform>();

        // When StoryButton is not interactable, Endless is the active mode, so the two transforms
        // swap roles and the same tween code animates the reverse direction.
        bool isEndlessSelected = false;
        if (!StoryButton.interactable)
        {
            isEndlessSelected = true;
            storyTransform = EndlessButton.GetComponent<RectTransform>();
            endlessTransform = StoryButton.GetComponent<RectTransform>();
        }

        // Both buttons stay disabled for the whole tween so a second click cannot start an
        // overlapping swap.
        StoryButton.interactable = false;
        EndlessButton.interactable = false;

        float animTime = 0.3f;


        // The incoming button slides in from one button width to the side; offset is -1 for the
        // left button and 1 for the right one.
        TweenPosition.AddTween(endlessTransform.gameObject, m_finalPosition + offset*new Vector3(endlessTransform.rect.width, 0, 0), m_finalPosition, animTime);
        TweenPosition.AddTween(storyTransform.gameObject, m_finalPosition, m_finalPosition - new Vector3(endlessTransform.rect.width*offset, 0, 0), animTime);

        TweenAlpha.AddTween(endlessTransform.gameObject, 0.0f, 1.0f, animTime);
        TweenAlpha.AddTween(storyTransform.gameObject, 1.0f, 0.0f, animTime);

        yield return new WaitForSeconds(animTime);

        // Only the button for the mode that is now hidden stays clickable, and its raycastTarget
        // is set along with it.
        StoryButton.interactable = isEndlessSelected;
        StoryButton.GetComponent<Image>().raycastTarget =  isEndlessSelected;

        EndlessButton.interactable = !isEndlessSelected;
        EndlessButton.GetComponent<Image>().raycastTarget =  !isEndlessSelected;
    }
}
