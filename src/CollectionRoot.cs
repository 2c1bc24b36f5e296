/*
 * Top-level collection screen. Open resets its panels, starts the opening animation and computes
 * the completion score, and OnOpenFinished fades in the skin panel and switches the animator off.
 * The back button closes whichever info popup is showing before it closes the screen.
 * QuitCollection shrinks and fades everything before disabling the root.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;
public class CollectionRoot : MonoBehaviour
{
    public GameObject Center;
    public CanvasGroup Group;
    public CanvasGroup SkinPanel;
    public CollectionNinjaPanel NinjaPanel;
    public GameObject EnemyPanel;
    public CollectionInfoPanel InfoPanel;
    public CollectionInfoPanel EnemyInfoPanel;
    public GameObject Root;
    public GameObject SoulCanvas;
    [Header("progression")]
    public Image CompletionImage;
    public Text CompletionText;

    Animator m_animator;

    /// <summary>
    /// Set while the quit animation runs, so repeated quits don't stack tweens. It is cleared when
    /// the root is disabled.
    /// </summary>
    bool m_onQuit;
    private void Start ()
    {
        m_animator = GetComponent<Animator>();
        // Aspect is width over height: 3:4 portrait at 0.75 uses the Square layout, while 9:16 at
        // 0.5625 does not.
        if (Camera.main.aspect > 0.74f)
        {
            m_animator.SetBool("Square", true);
        }
        SkinPanel.alpha = 0.0f;
        SoulCanvas.SetActive(false);
    }

    public void OnPreviousPressed()
    {
        bool close = true;
        // Both popups are checked, so one back press closes both if both are open, and the screen
        // itself stays open.
        if (InfoPanel.gameObject.activeInHierarchy)
        {
            close = false;
            InfoPanel.Close();
        }
        if (EnemyInfoPanel.gameObject.activeInHierarchy)
        {
            close = false;
            EnemyInfoPanel.Close();
        }
        if (close)
        {
            QuitCollection();
        }
    }

    public bool HasUnlockableSkin()
    {
        return NinjaPanel.HasSkinBuyable();
    }

    public void Open()
    {
        InfoPanel.gameObject.SetActive(false);
        EnemyInfoPanel.gameObject.SetActive(false);
        Center.transform.localScale = Vector3.one;
        SkinPanel.alpha = 0;
        SkinPanel.gameObject.SetActive(true);
        EnemyPanel.SetActive(false);

        Root.SetActive(true);
        m_animator.enabled = true;

        SoulCanvas.SetActive(true);

        m_animator.SetTrigger("Open");

        SetCompletion();

        RuntimeManager.PlayOneShot("event:/UI/UI_Small_Scroll");
	}

    /// <summary>
    /// Completion counts owned skins plus enemies whose threshold is at or below the last unlocked
    /// level, out of all skins plus enemies. With 10 skins, 4 of them owned, and 10 enemies, 6 of
    /// them reached, 10 out of 20 fills half the bar and the text shows 50.
    /// </summary>
    private void SetCompletion()
    {
        int total = 0;
        int unlocked = 0;
        foreach (var item in SkinPanel.GetComponentsInChildren<NinjaVisualUI>())
        {
            total++;
            if (SaveManager.HasSkin(item.SkinName))
            {
                unlocked++;
            }
        }

        var saveLvl = SaveManager.GetLastLevelUnocked();

        // Passing true includes inactive buttons, which matters because Open disables EnemyPanel
        // just before this runs.
        foreach (var item in EnemyPanel.GetComponentsInChildren<CollectionEnemyButton>(true))
        {
            total++;
            if (saveLvl >= item.LevelUnlockTreshold)
            {
                unlocked++;
            }
        }

        CompletionImage.fillAmount = unlocked / (float)total;
        // Integer maths truncates: 7 of 20 gives 35, and 1 of 3 gives 33.
        CompletionText.text = (100 * unlocked / total).ToString();
    }

    public void QuitCollection()
    {
        SoulCanvas.SetActive(false);
        if (m_onQuit)
            return;

        RuntimeManager.PlayOneShot("event:/UI/UI_Gen_NO_Clic");

        m_onQuit = true;
        List<Keyframe> keyframes = new List<Keyframe>();
        keyframes.Add(new Keyframe(0, 1));
        keyframes.Add(new Keyframe(0.2f, 1.1f));
        keyframes.Add(new Keyframe(1, 0));
        TweenScale.AddTween(Center, Vector3.one * 0.5f, Vector3.one, 0.2f, keyframes.ToArray());
        TweenAlpha.AddTween(Group.gameObject, 1, 0, 0.22f);
        StartCoroutine(DisableCoroutine());
    }

    private IEnumerator DisableCoroutine()
    {
        // 0.3 s outlasts the 0.2 s scale and the 0.22 s fade, so the root is disabled after both
        // finish.
        yield return new WaitForSeconds(0.3f);
        Root.SetActive(false);
        m_onQuit = false;
    }

    public void OnOpenFinished()
    {
        TweenAlpha.AddTween(SkinPanel.gameObject, 0, 1, 0.5f);
        StartCoroutine(OpenFinishedCoroutine());
    }

    private IEnumerator OpenFinishedCoroutine()
    {
        yield return new WaitForSeconds(0.2f);
        m_animator.SetTrigger("Close");
        m_animator.enabled = false;
    }
}
