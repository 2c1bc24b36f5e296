/*
 * Shows the enemy collection. On enable it gathers the enemy buttons under the scroll root,
 * subscribes to their clicks and sets their lock status. A click fills the info panel with that
 * enemy's art, title key, and either a description key or a translated lock message. The info
 * panel calls back OnInformationClosed, which hides both information roots again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CollectionEnemyPanel : MonoBehaviour
{
    public GameObject EnemiesScrollRoot;
    public GameObject CollectionInformationRoot;
    public GameObject OtherInfo;
    public CollectionInfoPanel InfoPanel;

    private List<CollectionEnemyButton> m_buttons;


    /// <summary>
    /// The handler is added on every enable and removed again in OnDisable, so each enable adds
    /// exactly one.
    /// </summary>
    private void OnEnable()
    {
        // Plain assignment replaces any earlier close callback instead of adding a second one.
        InfoPanel.OnInformationClose = OnInformationClosed;

        CollectionInformationRoot.SetActive(false);
        // The list is rebuilt on each enable, so it reflects the buttons under the root at that
        // moment.
        m_buttons = EnemiesScrollRoot.GetComponentsInChildren<CollectionEnemyButton>().ToList();

        for (int i = 0; i < m_buttons.Count; ++i)
        {
            m_buttons[i].OnButtonClicked += OpenInformation;
            m_buttons[i].Initialise();
        }
    }
    private void OnDisable()
    {
        for (int i = 0; i < m_buttons.Count; ++i)
        {
            m_buttons[i].OnButtonClicked -= OpenInformation;
        }
    }

    public void OpenInformation(CollectionEnemyButton button)
    {
        CollectionInformationRoot.SetActive(true);
        // Cleared so the OK button of the enemy view runs no action left over from an earlier
        // caller.
        InfoPanel.OnClicAction = null;

        string description = "";
        if (button.Status == CollectionSkinStatus.UNLOCKED)
        {
            // Unlocked enemies get a key built from the ID, for example ID 3 gives Enemy_3_Desc.
            // It is passed on as is, not translated here.
            description = "Enemy_" + button.ID + "_Desc";
        }
        else
        {
            description = TranslationBase.Instance.GetTranslationFor("Skin_Not_Available", new string[] { button.LevelUnlockTreshold.ToString() });
        }

        Color tint = button.Status == CollectionSkinStatus.UNLOCKED ? Color.white : Color.black;
        string resPath = "Mob_Illus/Mob_" + button.ID;
        Sprite resSprite = Resources.Load<Sprite>(resPath);

        InfoPanel.Open(resSprite, description, "Enemy_" + button.ID + "_Name", InfoButtonState.OK, InfoButtonState.OK.ToString(), tint);

    }

    public void OnInformationClosed()
    {
        CollectionInformationRoot.SetActive(false);
        OtherInfo.SetActive(false);

    }
}
