/*
 * Parses the digits after the first four characters of the saved skin name. Below 100 shows the
 * ninja and 100 or more the ninjette, so Skin105 gives the ninjette.
 */
using UnityEngine;

public class PawnSkinSwitcher : MonoBehaviour
{
    public GameObject NinjaVisual;
    public GameObject NinjetteVisual;

    void Start ()
    {
        string skinSelected = PlayerPrefs.GetString("Skin", "Skin000");
        int skinCount = 0;
        int.TryParse(skinSelected.Substring(4), out skinCount);
        NinjaVisual.SetActive(skinCount < 100);
        NinjetteVisual.SetActive(skinCount >= 100);
	}

    void Update ()
    {
	
	}
}
