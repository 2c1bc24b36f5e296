/*
 * One tab of the collection. OnSelect shows or hides its highlight and its panel, and a click on a
 * tab that isn't already selected hides both info popups and asks the parent to change the
 * selection.
 */
using FMODUnity;
using UnityEngine;

public class CollectionTab : MonoBehaviour
{
    public GameObject SelectedSprite;
    public GameObject PanelToActivate;
    public GameObject CollectionInfo;
    public GameObject CollectionInfoEnemy;
    [HideInInspector]
    public CollectionTabParent Parent;

    private bool m_selected;
    public void OnSelect(bool selected)
    {
        m_selected = selected;
        SelectedSprite.SetActive(selected);
        PanelToActivate.SetActive(selected);
    }

    public void OnClic()
    {
        if (m_selected)
            return;

        CollectionInfo.SetActive(false);
        CollectionInfoEnemy.SetActive(false);
        RuntimeManager.PlayOneShot("event:/UI/UI_Gen_Clic");
        Parent.ChangeSelection(this);
    }
}
