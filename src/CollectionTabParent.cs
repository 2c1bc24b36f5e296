/*
 * Keeps the tabs exclusive: Awake collects every child CollectionTab, inactive ones too, and links
 * each back here; ChangeSelection then tells each whether it is the selected one.
 */
using UnityEngine;

public class CollectionTabParent : MonoBehaviour
{
    CollectionTab[] m_tabs;

    private void Awake()
    {
        m_tabs = GetComponentsInChildren<CollectionTab>(true);
        foreach (var tab in m_tabs)
        {
            tab.Parent = this;
        }
    }

    public void ChangeSelection(CollectionTab selected)
    {
        foreach (var tab in m_tabs)
        {
            tab.OnSelect(tab == selected);
        }
    }
}
