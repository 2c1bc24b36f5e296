/*
 * Popup that shows one collection entry, built either from raw values or from a ninja skin entry,
 * and drives its single button. Open picks a button state, fills in the text and art, and tweens
 * the panel in. OnClic branches on that state into the equip tween, the unlock coroutine with soul
 * particles, or a plain close; each path runs the owner's OnClicAction before closing. Closing
 * tweens the panel out and later calls OnInformationClose, which the owner must have set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using FMODUnity;

/// <summary>
/// Chosen by Open and read by OnClic. EQUIP and UNLOCK play their own animations, while OK and BUY
/// just run the action and close.
/// </summary>
public enum InfoButtonState
{
    OK,
    EQUIP,
    UNLOCK,
    BUY
}
public class CollectionInfoPanel : MonoBehaviour
{
    public GameObject BgRoot;
    public Image Visual;
    public Text Title;
    public Text Description;
    public Button EquipButton;
    public Text ButtonText;
    public CanvasGroup Group;
    public GameObject SoulSymbol;

    [Header("Fx")]
    public ParticleSystem ScoreToSouls;
    [SerializeField]
    ParticleSystem[] m_NinjaPuff;
    [SerializeField]
    ParticleSystem[] m_ButtonUnlockFX;
    [SerializeField]
    ParticleSystem[] m_ButtonEquipFX;

    [HideInInspector]
    public InfoButtonState ButtonState;
    /// <summary>
    /// The owning panel sets or clears this before Open; every button path runs it when it isn't
    /// null.
    /// </summary>
    public System.Action OnClicAction;
    /// <summary>
    /// Called without a null check 0.2 s after Close starts, so the owner must set it before
    /// anything closes the panel.
    /// </summary>
    public System.Action OnInformationClose;

    /// <summary>
    /// Puts the panel's own canvas on the main camera, in the UI sorting layer at order 1000, so it
    /// sorts above lower orders on that layer.
    /// </summary>
    private void Awake ()
    {
        Canvas actualCanvas = GetComponent<Canvas>();
        actualCanvas.worldCamera = Camera.main;
        actualCanvas.sortingLayerName = "UI";
        actualCanvas.sortingOrder = 1000;
    }

    /// <summary>
    /// The enemy panel calls this overload. The caller picks the state, button text and tint, and
    /// SoulSymbol and Description are optional here.
    /// </summary>
    public void Open(Sprite sprite, string description, string title, InfoButtonState state, string buttonText, Color SpriteTint)
    {
        ButtonState = state;
        ButtonText.text = buttonText;
        if (SoulSymbol != null)
            SoulSymbol.SetActive(state == InfoButtonState.UNLOCK);

        Group.alpha = 0.0f;
        BgRoot.transform.localScale = Vector3.one * 0.5f;
        BgRoot.SetActive(true);

        // Keyframes at times 0, 0.8 and 1 with values 0.5, 1.1 and 1.0 form a curve that rises
        // past its end value before settling, and it shapes the 0.15 s grow-in.
        List<Keyframe> keyframes = new List<Keyframe>(); 
        keyframes.Add(new Keyframe(0.0f,0.5f));
        keyframes.Add(new Keyframe(0.8f, 1.1f));
        keyframes.Add(new Keyframe(1f, 1.0f));
        TweenScale.AddTween(BgRoot, BgRoot.transform.localScale, Vector3.one, 0.15f, keyframes.ToArray());
        TweenAlpha.AddTween(Group.gameObject, 0.0f, 1.0f, 0.15f);


        Visual.sprite = sprite;
        Visual.color = SpriteTint;
        if (Description != null)
            Description.text = description;
        Title.text = title;

        // Enabled again for the new entry, since OnClic disables it on each press.
        EquipButton.interactable = true;
    } 

    public void Open(NinjaVisualUI ninjaVisualUi)
    {
        InfoButtonState state = InfoButtonState.OK;
        string buttonText = InfoButtonState.OK.ToString();
        Color tint = Color.white;
        // A real-money skin shows the store price from Purchaser on a BUY button. Otherwise
        // affordability decides: with a price of 300, 250 saved souls leave an OK button over a
        // black silhouette, while 300 or more gives UNLOCK with the price as its text.
        if (ninjaVisualUi.Status == CollectionSkinStatus.UNLOCKABLE )
        {
            if (ninjaVisualUi.RealCurencyPrice)
            {
                state = InfoButtonState.BUY;
                buttonText = Purchaser.instance.GetPricefor(ninjaVisualUi.RealCurencyId);
                tint = Color.white;
            }
            else if (SaveManager.CurrentScoreCount() >= ninjaVisualUi.Price)
            {
                state = InfoButtonState.UNLOCK;
                buttonText = ninjaVisualUi.Price.ToString();
                tint = Color.black;
            }
            else
            {
                state = InfoButtonState.OK;
                buttonText = InfoButtonState.OK.ToString();
                tint = Color.black;
            }
            
            
        }

        if (ninjaVisualUi.Status == CollectionSkinStatus.LOCKED)
        {
            state = InfoButtonState.OK;
            buttonText = "ok";
            tint = Color.black;
        }

        if (ninjaVisualUi.Status == CollectionSkinStatus.UNLOCKED )
        {
            state = InfoButtonState.EQUIP;
            buttonText = InfoButtonState.EQUIP.ToString();
        }
       
        ButtonState = state;
        ButtonText.text = buttonText;
        SoulSymbol.SetActive(state == InfoButtonState.UNLOCK && !ninjaVisualUi.RealCurencyPrice);

        Group.alpha = 0.0f;
        BgRoot.transform.localScale = Vector3.one * 0.5f;
        BgRoot.SetActive(true);

        List<Keyframe> keyframes = new List<Keyframe>();
        keyframes.Add(new Keyframe(0.0f, 0.5f));
        keyframes.Add(new Keyframe(0.8f, 1.1f));
        keyframes.Add(new Keyframe(1f, 1.0f));
        TweenScale.AddTween(BgRoot, BgRoot.transform.localScale, Vector3.one, 0.15f, keyframes.ToArray());
        TweenAlpha.AddTween(Group.gameObject, 0.0f, 1.0f, 0.15f);


        Visual.sprite = ninjaVisualUi.NinjaSprite;
        Visual.color = tint;
        // Locked skins show the translated level requirement. Others show the skin name with _Desc
        // appended, and the title likewise appends _Name.
        Description.text = ninjaVisualUi.Status == CollectionSkinStatus.LOCKED ? 
            TranslationBase.Instance.GetTranslationFor("Skin_Not_Available", new string[] { ninjaVisualUi.LevelUnlockTreshold.ToString() }) 
            : ninjaVisualUi.SkinName + "_Desc";
        Title.text = ninjaVisualUi.SkinName + "_Name";

        EquipButton.interactable = true;
    }

    /// <summary>
    /// The button is disabled on entry, so a second press can't start another animation or close
    /// while this one runs.
    /// </summary>
    public void OnClic()
    {
        EquipButton.interactable = false;
        switch (ButtonState)
        {
            case InfoButtonState.EQUIP:
                EquipAnimation();
                break;

            case InfoButtonState.UNLOCK:
                StartCoroutine(UnlockAnimation());
                break;

            default:
                if (OnClicAction != null)
                {
                    OnClicAction();
                }

                RuntimeManager.PlayOneShot("event:/UI/UI_Gen_Clic");

                // CloseCoroutine adds a 0.1 s base wait, so OK closes 0.4 s after the click and
                // BUY after 0.1 s.
                StartCoroutine(CloseCoroutine(ButtonState == InfoButtonState.OK ? 0.3f : 0));
                break;
        }
    }

    /// <summary>
    /// Close-button path: plays the "no" click sound and closes after the 0.1 s base wait, without
    /// running OnClicAction.
    /// </summary>
    public void OnClose()
    {
        RuntimeManager.PlayOneShot("event:/UI/UI_Gen_NO_Clic");

        StartCoroutine(CloseCoroutine());
    }

    public IEnumerator UnlockAnimation()
    {
        RuntimeManager.PlayOneShot("event:/UI/UI_CharacterUnlock");

        // The silhouette fades from black to its true colours over 0.8 s while all the unlock and
        // puff particle systems play.
        TweenColor.AddTween(Visual.gameObject, Color.black, Color.white, 0.8f);
        for (int i = 0; i < m_ButtonUnlockFX.Length; ++i)
        {
            m_ButtonUnlockFX[i].Play();
        }
        for (int i = 0; i < m_NinjaPuff.Length; ++i)
        {
            m_NinjaPuff[i].Play();
        }

        if (OnClicAction != null)
        {
            OnClicAction();
        }

        // A value of 501 falls in the "> 500" band, so the first step emits 10 particles.
        yield return EmitFX(501);

        // Closes 0.4 s after the particle run ends, about 1.9 s after the click.
        StartCoroutine(CloseCoroutine(0.3f));
    }

    /// <summary>
    /// This always runs 30 steps, 0.05 s apart, about 1.5 s in all. The batch size drops through
    /// each band as particleCount goes down, for example 501 → 451 → 411 …, and each step plays the
    /// orb sound.
    /// </summary>
    IEnumerator EmitFX(int particleCount)
    {
        int emissionPack = 1;
        int emittedParticles = 1;
        for (int i = 0; i < 30; ++i)
        {
            if (particleCount > 1000)
            {
                emissionPack = 15;
                emittedParticles = 100;
            }
            else if (particleCount > 500)
            {
                emissionPack = 10;
                emittedParticles = 50;
            }
            else if (particleCount > 100)
            {
                emissionPack = 5;
                emittedParticles = 40;
            }
            else if (particleCount > 20)
            {
                emissionPack = 2;
                emittedParticles = 8;
            }
            else
            {
                emissionPack = 1;
                emittedParticles = 1;
            }

            RuntimeManager.PlayOneShot("event:/UI/UI_Orbs");

            // Only emissionPack reaches the particle system; emittedParticles just lowers the
            // counter that picks the band. Starting from 501, the steps emit 10 once, then 5 nine
            // times, 2 nine times and 1 eleven times, 84 particles in all.
            ScoreToSouls.Emit(emissionPack);
            particleCount -= emittedParticles;
            yield return new WaitForSeconds(0.05f);

        }

    }

    public void EquipAnimation()
    {
        EquipButton.interactable = false;
        var keyframes = new List<Keyframe>();
        // Values 0, 1, 1, 0 make a curve that rises, holds and returns to its start, shaping the
        // 25-unit upward move over 0.15 s.
        keyframes.Add(new Keyframe(0,0));
        keyframes.Add(new Keyframe(0.2f,1));
        keyframes.Add(new Keyframe(0.6f,1));
        keyframes.Add(new Keyframe(1,0));

        TweenPosition.AddTween(Visual.gameObject, Visual.transform.localPosition, Visual.transform.localPosition + Vector3.up * 25, 0.15f, keyframes.ToArray());

        for (int i = 0; i < m_ButtonEquipFX.Length; ++i)
        {
            m_ButtonEquipFX[i].Play();
        }

        if (OnClicAction != null)
        {
            OnClicAction();
        }
        StartCoroutine(CloseCoroutine(0.3f));
    }

    public void SetVisualSprite(Sprite sprite)
    {
        Visual.sprite = sprite;
    }

    private IEnumerator CloseCoroutine(float delay = 0)
    {
        yield return new WaitForSeconds(0.1f + delay);
        Close();
    }


    /// <summary>
    /// Fades the group to zero over 0.12 s while scaling along a curve that ends at 0.
    /// DisableCoroutine then reports the close 0.2 s later, after the fade has finished.
    /// </summary>
    public void Close()
    {

        BgRoot.SetActive(true);
        var keyframes = new List<Keyframe>();
        keyframes.Add(new Keyframe(0.0f, 1f));
        keyframes.Add(new Keyframe(0.2f, 1.2f));
        keyframes.Add(new Keyframe(1f, 0.0f));
        TweenScale.AddTween(BgRoot, Vector3.one * 0.5f, Vector3.one, 0.1f, keyframes.ToArray());
        TweenAlpha.AddTween(Group.gameObject, 1.0f, 0.0f, 0.12f);

        StartCoroutine(DisableCoroutine());
    }

    private IEnumerator DisableCoroutine()
    {
        yield return new WaitForSeconds(0.2f);
        // The owner hides its information roots here.
        OnInformationClose();
        BgRoot.SetActive(true);
    }

}
