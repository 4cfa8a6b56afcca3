/*
 * Scrolls a credits ScrollRect from top to bottom. It pauses and then eases back whenever the user
 * touches, clicks, scrolls the wheel or pushes the UIVertical axis. It also pauses while the
 * screen reader is active. Launch resets to the top but only starts scrolling when the screen
 * reader is inactive, and the screen reader's pause gesture cancels the credits group.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using Rewired;

public class ScrollingCredits : MonoBehaviour {

    Player player;

    bool scrolling = false;
    public ScrollRect scrollRect;
    public float speed;
    public float buttonSpeedFactor;
    public float pauseDuration;
    public float speedupDuration;

    private float speedMultiplier = 1.0f;

    void Awake()
    {
        player = ReInput.players.GetPlayer(0);
    }

    void Start()
    {
        UAP_AccessibilityManager.RegisterOnPauseToggledCallback(MagicGestureHandler);
    }

    void OnDestroy()
    {
        UAP_AccessibilityManager.UnregisterOnPauseToggledCallback(MagicGestureHandler);
    }

    void Update () {

        if (!scrolling)
        {
            return;
        }

        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0) || Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            SetManualControl();
        }

        float buttonSpeed = 0;

        if (player.GetAxis("UIVertical") != 0)
        {
            SetManualControl();
            //-1 because "down" action has negative axis value, but positive speed
            buttonSpeed = -1f * player.GetAxis("UIVertical") * buttonSpeedFactor;
        }

        if (UAP_AccessibilityManager.IsActive())
        {
            SetManualControl();
        }

        // speedMultiplier counts up from -pauseDuration at one unit per second, then ramps to 1
        // over speedupDuration. With pauseDuration 2 and speedupDuration 0.5, input gives 2 s of
        // standstill, since Clamp01 turns negatives into 0, followed by half a second of speedup.
        if (speedMultiplier < 0f)
        {
            speedMultiplier += Time.deltaTime;
        }
        else if (speedMultiplier < 1f)
        {
            speedMultiplier = Mathf.Min(speedMultiplier + Time.deltaTime / speedupDuration, 1f);
        }

        // The button term is added outside the clamp, so pushing the axis scrolls even during the
        // pause.
        scrollRect.verticalNormalizedPosition -= speed * (Mathf.Clamp01(speedMultiplier) + buttonSpeed) * Time.deltaTime;

        if (scrollRect.verticalNormalizedPosition <= 0)
        {
            scrollRect.verticalNormalizedPosition = 0;
        }

        if (scrollRect.verticalNormalizedPosition >= 1)
        {
            scrollRect.verticalNormalizedPosition = 1;
        }

    }

    public void MagicGestureHandler()
    {
        // Registered from Start until destroyed, also while closed, so it acts only while the credits
        // are open.
        if (!isActiveAndEnabled)
        {
            return;
        }
        gameObject.GetComponent<UIGroupRoot>().TriggerCancel();
    }

    public void SetManualControl()
    {
        // Any manual input restarts the full pause, however far the ramp had come.
        speedMultiplier = -pauseDuration;
    }

    [Button]
    public void Launch()
    {
        scrollRect.verticalNormalizedPosition = 1;
        speedMultiplier = 1.0f;

        if (!UAP_AccessibilityManager.IsActive())
        {
            scrolling = true;
        }

    }

}
