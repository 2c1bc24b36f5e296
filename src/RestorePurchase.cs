/*
 * Restore button that plays a click, disables itself and asks the Purchaser on the object tagged
 * Store to restore purchases; with no such object, nothing else happens.
 */
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

public class RestorePurchase : MonoBehaviour {

	public void OnClic()
    {
        RuntimeManager.PlayOneShot("event:/UI/UI_Gen_Clic");
        TweenScale.AddTween(gameObject, 0.85f * Vector3.one, Vector3.one, 0.15f);
        GetComponent<Button>().interactable = false;

        var store = GameObject.FindWithTag("Store");
        if (store)
        {
            store.GetComponent<Purchaser>().CallRestorePurchases();
        }
    }
}
