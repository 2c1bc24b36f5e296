/*
 * Arrow button that swaps the story and endless mode buttons. The one in use slides out and fades
 * while the other slides in from the side to the story button's starting spot, and both stay
 * disabled until the 0.3 s slide ends.
 */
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
        // The story button's position at Awake is the centre spot that both buttons are tweened to
        // and from.
        m_finalPosition = StoryButton.transform.localPosition;
    }

    public void OnClic()
    {
        StartCoroutine(ClicCoroutine());
        
    }

    public IEnumerator ClicCoroutine()
    {
        int offset;
        // A left arrow gives -1, so the incoming button starts one button width to the left and
        // the outgoing one leaves to the right. A right arrow mirrors this.
        if (IsLeftButton)
            offset = -1;
        else
            offset = 1;


        RectTransform outgoingTransform = StoryButton.GetComponent<RectTransform>();
        RectTransform incomingTransform = EndlessButton.GetComponent<RectTransform>();

        // When StoryButton is not interactable, Endless is the active mode, so the Endless button
        // goes out and the Story button comes in.
        bool isEndlessSelected = false;
        if (!StoryButton.interactable)
        {
            isEndlessSelected = true;
            outgoingTransform = EndlessButton.GetComponent<RectTransform>();
            incomingTransform = StoryButton.GetComponent<RectTransform>();
        }

        StoryButton.interactable = false;
        EndlessButton.interactable = false;

        float animTime = 0.3f;


        TweenPosition.AddTween(incomingTransform.gameObject, m_finalPosition + offset*new Vector3(incomingTransform.rect.width, 0, 0), m_finalPosition, animTime);
        // The incoming button's width is used for both moves, so the two buttons travel the same
        // distance.
        TweenPosition.AddTween(outgoingTransform.gameObject, m_finalPosition, m_finalPosition - new Vector3(incomingTransform.rect.width*offset, 0, 0), animTime);

        TweenAlpha.AddTween(incomingTransform.gameObject, 0.0f, 1.0f, animTime);
        TweenAlpha.AddTween(outgoingTransform.gameObject, 1.0f, 0.0f, animTime);

        yield return new WaitForSeconds(animTime);

        // Only the button that has just come in stays clickable, and its raycastTarget is set
        // along with it.
        StoryButton.interactable = isEndlessSelected;
        StoryButton.GetComponent<Image>().raycastTarget =  isEndlessSelected;

        EndlessButton.interactable = !isEndlessSelected;
        EndlessButton.GetComponent<Image>().raycastTarget =  !isEndlessSelected;
    }
}
