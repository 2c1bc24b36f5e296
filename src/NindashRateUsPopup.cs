/*
 * Rating prompt loaded as its own scene. It opens with an animation and replays a shuriken reveal
 * every few seconds. On accept or cancel it records the rating flag, plays the close animation and
 * unloads its scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using FMODUnity;

public class NindashRateUsPopup : MonoBehaviour
{
	public static bool IsOpen = false;

	public Animator controler;
	public GameObject Button;

	public List<GameObject> Shurikens;

	float m_AnimationTimer;

	IEnumerator Start ()
	{
		m_AnimationTimer = 1.2f;
		yield return new WaitForSeconds(0.3f);
		controler.SetTrigger("Open");
		IsOpen = true;

		yield return new WaitForSeconds(0.8f);

		Button.SetActive(true);
	}

	public void Update()
	{
		m_AnimationTimer -= Time.deltaTime;
		if (m_AnimationTimer < 0f)
		{
			// PlayAnimation resets the timer to 3.5 before its first yield, so only one run starts
			// per cycle.
			StartCoroutine(PlayAnimation());
		}
	}
	
	IEnumerator PlayAnimation()
	{
		m_AnimationTimer = 3.5f;

		for (int i=0; i<Shurikens.Count; i++)
		{
			Shurikens[i].SetActive(false);
		}

		for (int i=0; i<Shurikens.Count; i++)
		{
			Shurikens[i].SetActive(true);
			// Each reveal waits longer than the last: 0.3, 0.4 and 0.5 s for the first three.
			yield return new WaitForSeconds(0.3f + i * 0.1f);
		}
		yield return new WaitForSeconds(1f);
	}

	public void RateAccept()
	{
		Application.OpenURL("market://details?id=com.pelnerix.nindash");
        RuntimeManager.PlayOneShot("event:/UI/UI_Gen_Clic");
        ClosePopup();
    }

	public void RateCanceled()
	{
        RuntimeManager.PlayOneShot("event:/UI/UI_Gen_NO_Clic");
        ClosePopup();
	}

	public void ClosePopup()
	{
		// SetRate is also what lets SaveManager.HasAds return true.
		SaveManager.SetRate();
		controler.SetTrigger("Close");
		StartCoroutine(RemoveSceneCoroutine());
		IsOpen = false;
	}

	IEnumerator RemoveSceneCoroutine()
	{
		yield return new WaitForSeconds(0.5f);
		SceneManager.UnloadSceneAsync("RateUs");
	}
}
