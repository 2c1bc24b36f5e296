using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A skin's button in the collection list.
/// </summary>
public class NinjaVisualUI : MonoBehaviour
{
    public delegate void SelectNinjaVisual(NinjaVisualUI value);
    public event SelectNinjaVisual OnSkinButtonClicked;
    public Image Visual;
    public GameObject EquippedMark;
    public string SkinName;
    public Sprite NinjaSprite;
    public int Price;
    public bool RealCurencyPrice;
    public string RealCurencyId;
    public int LevelUnlockTreshold;
    [HideInInspector]
    public CollectionSkinStatus Status;
    [HideInInspector]
    public List<NinjaVisualUI> Others;

    public void OnClic()
    {
        OnSkinButtonClicked(this);
    }

    /// <summary>
    /// The rule of CollectionEnemyButton.Initialise: locked while the last unlocked level is at or below
    /// the threshold, never with a threshold of 0 or less.
    /// </summary>
    public bool IsSkinLocked()
    {
        return SaveManager.GetLastLevelUnocked() <= LevelUnlockTreshold && LevelUnlockTreshold > 0;
    }

    public void Refresh()
    {
        if (!SaveManager.HasSkin(SkinName) && IsSkinLocked())
        {
            Status = CollectionSkinStatus.LOCKED;
        }

        Visual.sprite = NinjaSprite;
        Visual.color = Status == CollectionSkinStatus.UNLOCKED ? Color.white : Color.black;
        EquippedMark.SetActive(PlayerPrefs.GetString("Skin", "Skin000") == SkinName);
    }

    public void skinSelected()
    {
        PlayerPrefs.SetString("Skin", SkinName);
        Refresh();
        foreach (var other in Others)
        {
            other.Refresh();
        }
    }
}
