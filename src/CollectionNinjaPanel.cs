/*
 * Ninja skin collection. On enable it sets each skin entry's status from the save, links every
 * entry to all the others, moves owned skins to the front of the scroll and subscribes to their
 * clicks. A click stores the entry and opens the info panel with OnClic as its action, and OnClic
 * then buys, unlocks or equips according to the stored entry's status. In edit mode, ticking
 * RefreshList rebuilds the Visuals list from the scroll root.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.adjust.sdk;
using FMODUnity;

[ExecuteInEditMode]
public class CollectionNinjaPanel : MonoBehaviour
{

    [Header("Editor")]
    public bool RefreshList;
    [Header("Gameplay")]
    public GameObject NinjaScrollRoot;
    public GameObject CollectionInformationRoot;
    public GameObject OtherInformationRoot;
    public CollectionInfoPanel InfoPanel;
    public List<NinjaVisualUI> Visuals;

    private NinjaVisualUI m_selectedVisual;
    
    private void OnEnable()
    {
        InfoPanel.OnInformationClose = OnInformationClosed;

        CollectionInformationRoot.SetActive(false);
        string currentSkin = PlayerPrefs.GetString("Skin", "Skin000");
        // Looping backwards and sending owned skins to sibling index 0 or 1 leaves the current
        // skin at the front, with the other owned skins right after it.
        for (int i = Visuals.Count - 1; i >= 0; --i)
        {
            var visual = Visuals[i];
            // This loop sets only UNLOCKED or UNLOCKABLE.
            visual.Status = SaveManager.HasSkin(visual.SkinName) ? CollectionSkinStatus.UNLOCKED : CollectionSkinStatus.UNLOCKABLE;
            visual.OnSkinButtonClicked += OpenInformation;
            visual.Others = new List<NinjaVisualUI>();
            for (int j = 0; j < Visuals.Count; ++j)
            {
                if (i == j)
                    continue;

                visual.Others.Add(Visuals[j]);
            }

            if (SaveManager.HasSkin(visual.SkinName))
            {
                if (currentSkin == visual.SkinName)
                {
                    visual.transform.SetSiblingIndex(0);
                }
                else
                {
                    visual.transform.SetSiblingIndex(1);
                }
            }

            visual.Refresh();
        }
    }

    private void OnDisable()
    {
        for(int i  = 0; i < Visuals.Count; ++i)
        {
            Visuals[i].OnSkinButtonClicked -= OpenInformation;
        }
    }

    public void Update()
    {
        if (!Application.isPlaying && RefreshList)
        {
            Visuals = NinjaScrollRoot.GetComponentsInChildren<NinjaVisualUI>().ToList();
            RefreshList = false;
        }
    }

    /// <summary>
    /// True when at least one skin is unowned, not level-locked, priced in souls and affordable.
    /// For example, 400 souls and a 300-soul skin are enough.
    /// </summary>
    public bool HasSkinBuyable()
    {
        int score = SaveManager.CurrentScoreCount();
        for (int i = Visuals.Count - 1; i >= 0; --i)
        {
            var visual = Visuals[i];
            if (!SaveManager.HasSkin(visual.SkinName) 
                && !visual.IsSkinLocked()
                && !visual.RealCurencyPrice
                && visual.Price <= score)
            {
                return true;
            }
        }

        return false;
    }

    public void OpenInformation(NinjaVisualUI visualUi)
    {
        CollectionInformationRoot.SetActive(true);
        m_selectedVisual = visualUi;
        // OnClic is handed to the info panel, so its button press comes back here after the panel
        // has picked its animation.
        InfoPanel.OnClicAction = OnClic;

        InfoPanel.Open(m_selectedVisual);
    }

    /// <summary>
    /// The status checks run in order and can chain: a soul unlock sets UNLOCKED, so the same call
    /// then goes on to equip the new skin.
    /// </summary>
    public void OnClic()
    {
        if (m_selectedVisual.Status == CollectionSkinStatus.LOCKED)
        {
            OnInformationClosed();
        }

        if (m_selectedVisual.Status == CollectionSkinStatus.UNLOCKABLE)
        {
            if (m_selectedVisual.RealCurencyPrice)
            { 
                UnityEngine.Events.UnityEvent buyevent = new UnityEngine.Events.UnityEvent();
                buyevent.AddListener(OnPurchaseComplete);
                // A new event is made for each purchase, so the completion callback marks the skin
                // stored at the time it fires.
                Purchaser.instance.OnPurchaseCompleteAction = buyevent;
                Purchaser.instance.BuyProductID(m_selectedVisual.RealCurencyId);
            }
            else if (SaveManager.CurrentScoreCount() >= m_selectedVisual.Price)
            {
                // The price is deducted as a negative score, so 1200 souls and a price of 300
                // leave 900.
                SaveManager.AddScore(-m_selectedVisual.Price);
                SaveManager.UnlockSkin(m_selectedVisual.SkinName);

                m_selectedVisual.Status = CollectionSkinStatus.UNLOCKED;
                m_selectedVisual.Refresh();
                AdjustEvent adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN");
                Adjust.trackEvent(adjustEvent);
            }
        }

        if (m_selectedVisual.Status == CollectionSkinStatus.UNLOCKED)
        {
            InfoPanel.SetVisualSprite(m_selectedVisual.NinjaSprite);
            m_selectedVisual.skinSelected();
        }

        // Sets the art again after 0.2 s, once the equip or unlock animation has had time to play.
        StartCoroutine(EndBumpCoroutine());

    }

    public void OnPurchaseComplete()
    {
        m_selectedVisual.Status = CollectionSkinStatus.UNLOCKED;
        // The purchase completes later, outside the click, so the list is rebuilt from the scroll
        // root and every entry is refreshed.
        Visuals = NinjaScrollRoot.GetComponentsInChildren<NinjaVisualUI>().ToList();
        foreach (var visual in Visuals)
        {
            visual.Refresh();
        }
        m_selectedVisual.Refresh();
    }
    private IEnumerator EndBumpCoroutine()
    {
        yield return new WaitForSeconds(0.2f);
        InfoPanel.SetVisualSprite(m_selectedVisual.NinjaSprite);
    }

    public void OnInformationClosed()
    {
        CollectionInformationRoot.SetActive(false);
        OtherInformationRoot.SetActive(false);

    }
}
