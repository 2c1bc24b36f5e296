/*
 * A click plays the sound, bumps the button from 0.85 to full scale over 0.15 s, and shows the
 * leaderboard, passing -1.
 */
using UnityEngine;
using FMODUnity;

public class ShowLeaderboardButton : MonoBehaviour
{
    [EventRef]
    public string ClicSound = "event:/UI/UI_Gen_Clic";
    public void OnClic()
    {
        Debug.Log("BUTTON");
        RuntimeManager.PlayOneShot(ClicSound);
        TweenScale.AddTween(gameObject, 0.85f*Vector3.one, Vector3.one, 0.15f);
        SocialManager.Instance.ShowLeaderboard(-1);
    }
}
