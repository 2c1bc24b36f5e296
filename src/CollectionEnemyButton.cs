/*
 * Enemy entry in the collection grid. Initialise sets its lock status from saved progress and
 * blacks out locked art, and a click hands the entry to whoever subscribed to OnButtonClicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionEnemyButton : MonoBehaviour
{
    public delegate void SelectCollectionEnemyButton(CollectionEnemyButton value);
    public event SelectCollectionEnemyButton OnButtonClicked;
    public Image Visual;
    public Image BG;
    public string ID;
    public Sprite LockedBG;
    public int LevelUnlockTreshold;
    [HideInInspector]
    public CollectionSkinStatus Status;

    public void OnClic()
    {
        OnButtonClicked(this);
    }

    public void Initialise()
    {
        var saveLvl = SaveManager.GetLastLevelUnocked();

        // A threshold of zero or below never locks. With threshold 5, a saved level of 5 or lower
        // locks the entry and 6 unlocks it.
        if (saveLvl <= LevelUnlockTreshold && LevelUnlockTreshold > 0)
        {
            Status = CollectionSkinStatus.LOCKED;
            Visual.color = Color.black;
        }
        else
        {
            Status = CollectionSkinStatus.UNLOCKED;
        }
    }


}
