/*
 * Shows a store button for one product that stays hidden until the shared Purchaser is ready, then
 * pops in and shows the store's localized price. A click hands this button's callback to Purchaser
 * and starts a purchase unless one is already running.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using FMODUnity;

public class IAPButton : MonoBehaviour {

    public GameObject Root;
    public string ProductID;
    public Text PriceLabel;
    public UnityEvent PurchaseCallback;
    
    bool m_initialised = false;
    
    void Start()
    {
        // Hidden at start; Update scales it back in once the store is ready.
        Root.transform.localScale = Vector3.zero;
    }

    public void Update()
    {
        // The starter pack button removes itself once all four skins that the starter pack grants
        // are owned.
        if(ProductID == Purchaser.s_starterPack)
        {
            if(SaveManager.HasSkin("Skin111") && SaveManager.HasSkin("Skin002") && SaveManager.HasSkin("Skin103") && SaveManager.HasSkin("Skin108"))
            {
                Destroy(Root);
            }
        }

        if (Purchaser.instance == null)
            return;

        if (!m_initialised && Purchaser.instance.IsReady())
        {
            m_initialised = true;
            List<Keyframe> frames = new List<Keyframe>();
            frames.Add(new Keyframe(0, 0));
            frames.Add(new Keyframe(0.8f, 1.2f));
            frames.Add(new Keyframe(1, 1));
            TweenScale.AddTween(Root, Vector3.one * 0.5f, Vector3.one, 0.2f);
        
            PriceLabel.text =  Purchaser.instance.GetPricefor(ProductID);
        }

    }

    public void OnCLic()
    {
        // Purchaser keeps a single completion slot, so the callback of the last clicked button is
        // the one invoked.
        Purchaser.instance.OnPurchaseCompleteAction = PurchaseCallback;
        TweenScale.AddTween(Root, 0.85f * Vector3.one, Vector3.one, 0.15f);
        if (!Purchaser.instance.IsBuying)
            Purchaser.instance.BuyProductID(ProductID);
    }
}
