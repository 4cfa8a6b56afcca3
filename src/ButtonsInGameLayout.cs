/*
 * Drives an in-game layout with six buttons whose look follows ActionManager. Init disables them
 * all, UpdateActionStatus sets each to Normal or Disabled depending on whether its action is
 * enabled, and UpdateActionIndicators raises ongoing actions to Active and sets the header
 * override and bubble outline. UpdateTuner swaps the header for the dial view on the frame tuning
 * starts or stops, and it positions both dials on every tuning frame. FinalizeFrame copies the
 * header color onto the optional footer.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonsInGameLayout : InGameLayout
{
	public CompositeButtonPainter forwardButton;
	public CompositeButtonPainter recordButton;
	public CompositeButtonPainter uploadButton;
	public CompositeButtonPainter listenButton;
	public CompositeButtonPainter tuneLeftButton;
    public CompositeButtonPainter tuneRightButton;
    public Image footerImage;
	public GameObject tunerOverlay;

	public override void Init(BubbleStyleScriptableObject defaultBubbleStyle)
	{
        base.Init(defaultBubbleStyle);
        forwardButton.SetState(CompositeButtonPainter.State.Disabled);
        recordButton.SetState(CompositeButtonPainter.State.Disabled);
        uploadButton.SetState(CompositeButtonPainter.State.Disabled);
        listenButton.SetState(CompositeButtonPainter.State.Disabled);
        tuneLeftButton.SetState(CompositeButtonPainter.State.Disabled);
        tuneRightButton.SetState(CompositeButtonPainter.State.Disabled);
        // footerImage is optional; Unity's bool conversion skips it when it is unassigned.
        if(footerImage)
		{
			footerImage.color = defaultHeaderImageColor;
		}
    }

    public override void SetBackgroundAndForeground(Sprite bg, Sprite fg)
    {
        backgroundImage.sprite = bg;
        foregroundImage.sprite = fg;
    }

    public override void UpdateActionIndicators(bool isListening, bool isRecording, bool isUploading, float fastForwardedRecently, Color actionOutlineColor)
    {
        // Only listening and recording draw the outline; uploading on its own leaves it clear.
        if (isListening || isRecording) { bubbleMaterialModifier.Outline1_Color = actionOutlineColor; }
        else { bubbleMaterialModifier.Outline1_Color = UnityEngine.Color.clear; }

        // When several flags are true, later blocks overwrite the header override, so upload wins
        // over record and record wins over listen.
        if (isListening)
        {
            overrideHeaderLogo = listenLogo;
            overrideHeaderColor = actionColor;
            listenButton.SetState(CompositeButtonPainter.State.Active);
        }
        if (isRecording)
        {
            overrideHeaderLogo = recordLogo;
            overrideHeaderColor = actionColor;
            recordButton.SetState(CompositeButtonPainter.State.Active);
        }
        if (isUploading)
        {
            overrideHeaderLogo = uploadLogo;
            overrideHeaderColor = actionColor;
            uploadButton.SetState(CompositeButtonPainter.State.Active);
        }

        // Values of 1 or more count as not recent. The factor is 1 + (1 - f)² × 3, e.g. f = 0
        // gives ×4 and f = 0.5 gives ×1.75. It multiplies the current speed instead of replacing
        // it.
        if (fastForwardedRecently < 1)
        {
            forwardButton.SetState(CompositeButtonPainter.State.Active);
            currentBubbleAnimationSpeed *= 1 + Mathf.Pow(1 - fastForwardedRecently, 2) * 3;
        }
    }

    public override void UpdateActionStatus()
    {
        forwardButton.SetState(ActionManager.Instance.ActionEnabled(ActionManager.ActionType.Forward) ? CompositeButtonPainter.State.Normal : CompositeButtonPainter.State.Disabled);
        recordButton.SetState(ActionManager.Instance.ActionEnabled(ActionManager.ActionType.Record) ? CompositeButtonPainter.State.Normal : CompositeButtonPainter.State.Disabled);
        uploadButton.SetState(ActionManager.Instance.ActionEnabled(ActionManager.ActionType.Upload) ? CompositeButtonPainter.State.Normal : CompositeButtonPainter.State.Disabled);
        listenButton.SetState(ActionManager.Instance.ActionEnabled(ActionManager.ActionType.Listen) ? CompositeButtonPainter.State.Normal : CompositeButtonPainter.State.Disabled);
        // Both tune buttons use the Tuner action, so they are always enabled or disabled together.
        tuneLeftButton.SetState(ActionManager.Instance.ActionEnabled(ActionManager.ActionType.Tuner) ? CompositeButtonPainter.State.Normal : CompositeButtonPainter.State.Disabled);
        tuneRightButton.SetState(ActionManager.Instance.ActionEnabled(ActionManager.ActionType.Tuner) ? CompositeButtonPainter.State.Normal : CompositeButtonPainter.State.Disabled);
    }

    public override void UpdateTuner(bool wasTuning, bool isTuning)
    {
        if (isTuning)
        {
            // The show and hide work runs only on the frame tuning starts, while the dial
            // positions below update on every tuning frame.
            if (!wasTuning)
            {
                // header off, tuner container show, station logo off
                headerContainer.gameObject.SetActive(false);
                tunerLargeContainer.gameObject.SetActive(true);
                stationLogo.color = Color.clear;

                // turn on rotators
                tunerLargeAnimator.enabled = true;
                tunerSmallAnimator.enabled = true;

                forwardButton.gameObject.SetActive(false);
				bubbleSkin.gameObject.SetActive(false);
				tunerOverlay.SetActive(true);
            }

            // rotate the dials
            tunerLargeAnimator.Play("DialLargeAnimationClip", -1, TunerManager.Instance.NormalizedFrequency);
            tunerSmallAnimator.Play("DialAnimationClip", -1, TunerManager.Instance.NormalizedFrequency);
        }
        else
        {
            if (wasTuning)
            {
                // header show
                headerContainer.gameObject.SetActive(true);

                // turnoff animator before offing
                tunerSmallAnimator.enabled = false;
                tunerLargeAnimator.enabled = false;
                tunerLargeContainer.gameObject.SetActive(false);
                stationLogo.color = Color.white;

				forwardButton.gameObject.SetActive(true);
				bubbleSkin.gameObject.SetActive(true);
				tunerOverlay.SetActive(false);
			}
        }
    }

    public override void ForceUpdateTuner()
    {
        // The animator is enabled just long enough for Update(0) to apply the pose for the current
        // frequency, then disabled, so the small dial shows the frequency without animating
        // between frames.
        tunerSmallAnimator.enabled = true;
        tunerSmallAnimator.Play("DialAnimationClip", -1, TunerManager.Instance.NormalizedFrequency);
        tunerSmallAnimator.Update(0);
        tunerSmallAnimator.enabled = false;
    }

    public override void FinalizeFrame()
    {
        base.FinalizeFrame();

        if(footerImage!=null)
        {
        	// Runs after base.FinalizeFrame so the footer takes the header's final color for the
        	// frame.
        	footerImage.color=headerImage.color;
        }

    }
}
