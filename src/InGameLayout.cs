using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using SELROFEN;

// Class for controlling parameters of the Bubble shader.
// (and other visual effects on the bubble + dialogue)
public class InGameLayout : MonoBehaviour
{
    public TextMeshProUGUI contentText; 										// Main text area.
    public TextMeshProUGUI stationText; 											// AM/FM.
    public TextMeshProUGUI frequencyText;											// 757, 101.
    public TextMeshProUGUI characterText;											// NURSE1, SELROFEN, etc.

    public Image stationLogo;														// Station logo after tuning

    protected Sprite overrideHeaderLogo;

    public Image headerImage;
    public Color defaultHeaderImageColor;


    public Sprite recordLogo;
    public Sprite uploadLogo;
    public Sprite listenLogo;
    public Color actionColor;

    protected Color overrideHeaderColor;
    protected Color previousHeaderColor;

    public BorderStripMaskMaterialModifier bubbleMaterialModifier;					// Bubble

    protected BubbleStyleScriptableObject currentBubbleStyle;


    public Texture tipOverride;														// Only used when distorting the tip for the NURSE and for gesture layout.

    protected float currentBubbleAnimationSpeed;									// Used to temporarily override anim speed.

    public Image bubbleSkin;														// Skin for the dialogue bubble (mostly used for color control)
    public CanvasGroup bubbleCanvasGroup;											// Canvas group for fading the bubble.

    public Animator tunerSmallAnimator;                                             // Little dial
    public Animator tunerLargeAnimator;                                             // Full tuner

    public RectTransform tunerSmallContainer;
    public RectTransform tunerLargeContainer;
    public RectTransform headerContainer;

    public Image backgroundImage;													// Used only in the nurse scene.
    public Image foregroundImage;													// Used only in the nurse scene.

    public CanvasGroup timeLoopOverlay;												// Red overlay for the time loop.
    public GameObject audiomaticOverlay;											// Green border overlay for audiomatic.


    // Sets layout 
    public virtual void Init(BubbleStyleScriptableObject defaultBubbleStyle)
    {
        timeLoopOverlay.alpha = 0f;
        audiomaticOverlay.SetActive(false);
        tunerSmallAnimator.enabled = false;
        tunerLargeAnimator.enabled = false;
        bubbleCanvasGroup.alpha = 1f;

        // Apply default style to bubble, bubble material, and bubble entry speed.
        bubbleMaterialModifier.Border_Width = defaultBubbleStyle.Border_Width;
        bubbleMaterialModifier.Animation_Speed = defaultBubbleStyle.Animation_Speed;
        bubbleMaterialModifier.X_Offset = defaultBubbleStyle.X_Offset;
        bubbleMaterialModifier.X_Offset_Step = defaultBubbleStyle.X_Offset_Step;
        bubbleMaterialModifier.X_Scale = defaultBubbleStyle.X_Scale;
        bubbleMaterialModifier.Y_Offset = defaultBubbleStyle.Y_Offset;
        bubbleMaterialModifier.Strip_Texture_N = defaultBubbleStyle.Strip_Texture_N;
        bubbleMaterialModifier.Strip_Texture_E = defaultBubbleStyle.Strip_Texture_E;
        bubbleMaterialModifier.Strip_Texture_S = defaultBubbleStyle.Strip_Texture_S;
        bubbleMaterialModifier.Strip_Texture_W = defaultBubbleStyle.Strip_Texture_W;
        bubbleMaterialModifier.Outline1_Color = Color.clear;
        bubbleMaterialModifier.Outline2_Color = Color.clear;

        // Bubble skin can only be defined by the color in the selected bubble style, hence we just set the initial color here.
        bubbleSkin.color = defaultBubbleStyle.Background_Color;

        // Default texts to empty
        contentText.text = string.Empty;
        stationText.text = string.Empty;
        characterText.text = string.Empty;

        // Logo to Transparent/Null
        stationLogo.color = Color.clear;

        // Header to default dark color.
        headerImage.color = defaultHeaderImageColor;
    }

    // Set the BG/FG images, for the Nurse scene only
    public virtual void SetBackgroundAndForeground(Sprite bg, Sprite fg)
    {
        backgroundImage.sprite = bg;
        foregroundImage.sprite = fg;
    }

    // Called at the beginning of the frame, to reset certain things per frame.
    public virtual void PrepareFrame()
    {
        if (currentBubbleStyle != null)
        {
            // Restores the base speed every frame, so multipliers from fast forward or the time
            // loop never compound across frames.
            currentBubbleAnimationSpeed = currentBubbleStyle.Animation_Speed;
        }

        // Black marks "no override". FinalizeFrame skips it and SetStationData fills it in only
        // while it is still black, so a real black header cannot be requested this way.
        overrideHeaderColor = Color.black;
        overrideHeaderLogo = null;


    }

    public virtual void UpdateActionIndicators(bool isListening, bool isRecording, bool isUploading, float fastForwardedRecently, Color actionOutlineColor)
    {
        
    }

    public virtual void UpdateActionStatus()
    {

    }

    public virtual void UpdateTuner(bool wasTuning, bool isTuning)
    {

    }

    public virtual void ForceUpdateTuner()
    {

    }

    public virtual void ApplyBubbleMaterial(BubbleStyleScriptableObject style)
    {
        // Apply base values of style to material.
        bubbleMaterialModifier.Border_Width = style.Border_Width;
        bubbleMaterialModifier.X_Offset = style.X_Offset;
        bubbleMaterialModifier.X_Offset_Step = style.X_Offset_Step;
        bubbleMaterialModifier.X_Scale = style.X_Scale;
        bubbleMaterialModifier.Y_Offset = style.Y_Offset;
        bubbleMaterialModifier.Strip_Texture_N = style.Strip_Texture_N;
        bubbleMaterialModifier.Strip_Texture_E = style.Strip_Texture_E;
        bubbleMaterialModifier.Strip_Texture_S = style.Strip_Texture_S;
        bubbleMaterialModifier.Strip_Texture_W = style.Strip_Texture_W;
        bubbleMaterialModifier.Animation_Speed = style.Animation_Speed;
        currentBubbleAnimationSpeed = style.Animation_Speed;

        bubbleSkin.color = style.Background_Color;

        // Kept so PrepareFrame can restore this style's animation speed.
        currentBubbleStyle = style;
    }

    public virtual void UpdateFastForwardStatus(bool fastForwardedRecently)
    {

    }

    public virtual void SetCharacterData(CharacterScriptableObject data)
    {
        // A null character falls back to white.
        characterText.color = data != null ? data.colorLight : Color.white;
    }


    public virtual void SetStationData(StationScriptableObject data)
    {
        if (data != null)
        {
            if (data.logo != null)
            {
                stationLogo.sprite = data.logo;
                stationLogo.color = Color.white;
            }
            else
            {
                stationLogo.sprite = null;
                stationLogo.color = Color.clear;
            }

            // Keeps any colour already set this frame, such as the action colour from
            // UpdateActionIndicators.
            if (overrideHeaderColor == Color.black) overrideHeaderColor = data.colorLight;

        }
        else
        {
            if (overrideHeaderColor == Color.black) overrideHeaderColor = defaultHeaderImageColor;
            stationLogo.sprite = null;
            stationLogo.color = Color.clear;
        }


    }

    public virtual void ApplyAudiomaticStyle(bool showOverlay, Color audiomaticOutlineColor)
    {
        audiomaticOverlay.SetActive(showOverlay);
        if (showOverlay)
        {
            // The outline changes only when the overlay is shown; hiding it leaves the outline as
            // it was.
            bubbleMaterialModifier.Outline1_Color = audiomaticOutlineColor;
        }
    }


    // Apply formatted text.
    public virtual void UpdateTexts(string formattedStationInformation, string formattedFrequencyInformation, string formattedCharacterInformation, string formattedSequenceContent)
    {
        stationText.text = formattedStationInformation;
        frequencyText.text = formattedFrequencyInformation;
        characterText.text = formattedCharacterInformation;
        contentText.text = formattedSequenceContent;
    }

    // Apply changes whilst in timeloop.
    public virtual void ApplyStyleForTimeloop(Color bubbleColor, Color outline2Color, float animationSpeedMultiplier, float bubbleAlpha, float overlayAlpha)
    {
        bubbleSkin.color = bubbleColor;

        // Lighten character name
        Color initialCharacterColor = characterText.color;
        // overlayAlpha doubles as the blend amount: 0 keeps the colour and 1 gives white. Each
        // call lerps from the current colour, so repeated calls move further toward white.
        characterText.color = Color.Lerp(initialCharacterColor, Color.white, overlayAlpha);

        // Lighten text a bit.
        Color initialContentColor = contentText.color;
        contentText.color = Color.Lerp(initialContentColor, Color.white, overlayAlpha);
        // Recolours that exact inline colour tag with the same blend; other tags are not matched.
        contentText.text = contentText.text.Replace("<#f8ff8a>", "<#" + ColorUtility.ToHtmlStringRGB(Color.Lerp(new Color(0.973f, 1f, 0.541f, 1f), Color.white, overlayAlpha)) + ">");

        // Set second outline color for jitter + animation speed.
        bubbleMaterialModifier.Outline2_Color = outline2Color;
        // Multiplies the speed restored in PrepareFrame, so it does not accumulate across frames.
        currentBubbleAnimationSpeed *= animationSpeedMultiplier;

        bubbleCanvasGroup.alpha = bubbleAlpha;
        timeLoopOverlay.alpha = overlayAlpha;
    }

    public virtual void ApplyTipStyle(BubbleStyleScriptableObject.BubbleTip tip)
    {
        // tipOverride replaces only the texture; the position still comes from the tip.
        bubbleMaterialModifier.Tip_Texture = tipOverride != null ? tipOverride : tip.Tip_Texture;
        bubbleMaterialModifier.Tip_Position = tip.Tip_Position;
    }

    // Called at the END of the frame to push to the shader and update any header materials + colors as needed.
    public virtual void FinalizeFrame()
    {
        bubbleMaterialModifier.Animation_Speed = currentBubbleAnimationSpeed;

        // Tweens only when the colour changes, so a new 0.5 s DOColor is not started every frame.
        if (overrideHeaderColor != Color.black && overrideHeaderColor != previousHeaderColor)
        {
            headerImage.DOColor(overrideHeaderColor, 0.5f);
            previousHeaderColor = overrideHeaderColor;
        }
        // Applied last, so an action logo replaces the station logo for this frame.
        if (overrideHeaderLogo != null)
        {
            stationLogo.sprite = overrideHeaderLogo;
            stationLogo.color = Color.white;
        }

        // Marks the material dirty so the changed values are redrawn.
        bubbleSkin.SetMaterialDirty();
    }

}
