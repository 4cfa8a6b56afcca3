using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using SELROFEN;

/// <summary>
/// Layout variant with a fast-forward arrow, and header logos for listening, recording and
/// uploading.
/// </summary>
public class GesturesInGameLayout : InGameLayout
{

    public GameObject forwardArrow;

    public override void Init(BubbleStyleScriptableObject defaultBubbleStyle)
    {
        base.Init(defaultBubbleStyle);
        forwardArrow.SetActive(false);

    }

    public override void UpdateActionIndicators(bool isListening, bool isRecording, bool isUploading, float fastForwardedRecently, Color actionOutlineColor)
    {
        // Change visibility of arrow
        forwardArrow.SetActive(fastForwardedRecently < 0.8f);

        // Swap logo and outline for listening and recording
        if (isListening)
        {
            overrideHeaderLogo = listenLogo;
            overrideHeaderColor = actionColor;
        }
        if (isRecording)
        {
            overrideHeaderLogo = recordLogo;
            overrideHeaderColor = actionColor;
        }

        // Checked last, so the upload logo wins when several flags are set.
        if (isUploading)
        {
            overrideHeaderLogo = uploadLogo;
            overrideHeaderColor = actionColor;
        }

        if (isListening || isRecording)
        {
            bubbleMaterialModifier.Outline1_Color = actionOutlineColor;
        }
        else
        {
            bubbleMaterialModifier.Outline1_Color = Color.clear;
        }

        // Distort animation a bit for a speed up.
        if (fastForwardedRecently < 1f)
        {
            // Worked example: a value of 0 multiplies the speed by 4, and 0.5 multiplies it by
            // 1.75. Values of 1 or more leave it unchanged. The speed is reset in PrepareFrame, so
            // this applies once per frame.
            currentBubbleAnimationSpeed *= (1f + Mathf.Pow(1f - fastForwardedRecently, 2f) * 3f);
        }
    }

    public override void UpdateTuner(bool wasTuning, bool isTuning)
    {
        if (isTuning)
        {
            // Panels are swapped only on the frame tuning starts, while the dial frame is set
            // every frame.
            if (!wasTuning)
            {
                headerContainer.gameObject.SetActive(false);
                tunerLargeContainer.gameObject.SetActive(true);
                stationLogo.color = Color.clear;
                tunerLargeAnimator.enabled = true;
                bubbleSkin.gameObject.SetActive(false);

            }

            // Play the large tuner animation at the correct frame
            tunerLargeAnimator.Play("DialLargeAnimationClip", -1, TunerManager.Instance.NormalizedFrequency);

        }
        else if (wasTuning)
        {
            // Clear the large, ensure small is active, clear logo.
            headerContainer.gameObject.SetActive(true);
            tunerSmallAnimator.enabled = true;

            // Force it to the correct frame, then disable animation.
            tunerSmallAnimator.Play("DialAnimationClip", -1, TunerManager.Instance.NormalizedFrequency);
            tunerSmallAnimator.Update(0);
            tunerSmallAnimator.enabled = false;

            // Disable large
            tunerLargeAnimator.enabled = false;
            tunerLargeContainer.gameObject.SetActive(false);
            stationLogo.color = Color.white;
            bubbleSkin.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Does the same small-dial setup as leaving tuning, without touching the large tuner.
    /// </summary>
    public override void ForceUpdateTuner()
    {
        // Make sure small is active.
        headerContainer.gameObject.SetActive(true);
        tunerSmallAnimator.enabled = true;

        // Force it to the correct frame, then disable animation.
        tunerSmallAnimator.Play("DialAnimationClip", -1, TunerManager.Instance.NormalizedFrequency);
        tunerSmallAnimator.Update(0);
        tunerSmallAnimator.enabled = false;
    }
}
