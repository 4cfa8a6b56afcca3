/*
 * Turns presses on mouse button 0 into one of six areas: four drag directions, double tap and long
 * press. Each area fires its UnityEvent when ActionManager enables the matching action. Dragging
 * past centerRadius selects a quadrant with a haptic and pre-trigger sound, and release fires it;
 * switching quadrant or returning to the centre cancels. Setting lastRelease later than lastPress
 * marks the gesture as finished, so the rest of that press does nothing. Without the screen
 * reader, two quick two-finger touches fire MagicTapAction.
 */
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.Events;

public class RadialMenuMapper : MonoBehaviour
{

    private Vector3 touchStartData;
    private float lastPress;
    private float lastRelease = 0;
    private bool quadrantSelected;
    private bool shouldCancel;
    private Timeout longPressTimeout;

    /// <summary>
    /// -1 means the centre or no area; 0 to 3 are north, east, south and west, 4 is double tap and
    /// 5 is long press.
    /// </summary>
    private int currentArea = -1;

    public UnityEvent NorthAction;
    public UnityEvent SouthAction;
    public UnityEvent EastAction;
    public UnityEvent WestAction;
    public UnityEvent DoubleTapAction;
    public UnityEvent LongPressAction;
    public UnityEvent MagicTapAction;

    public float doubleTapDelay = 0.2f;
    public float longPressDuration = 1.0f;
    public int centerRadius = 80;

    public string northPreTriggerSfx;
    public string southPreTriggerSfx;
    public string eastPreTriggerSfx;
    public string westPreTriggerSfx;

    private float m_MagicTap_LastTapTime = -1f;
    public float magicTapDelay = 0.4f;

    private int _centerRadiusSquared = -1;
    private int CenterRadiusSquared
    {
        get
        {

            // Computed once on first read, so changing centerRadius afterwards does not change the
            // threshold. Squaring lets the drag check compare sqrMagnitude directly.
            if (_centerRadiusSquared < 0)
            {
                _centerRadiusSquared = centerRadius * centerRadius;
            }

            return _centerRadiusSquared;

        }
    }

    void Start()
    {
        MMVibrationManager.iOSInitializeHaptics();
    }

    void Update()
    {

        // The timer advances by frame time only while the press can still become a long press;
        // other handlers set it to null to stop it.
        if (longPressTimeout != null)
        {
            longPressTimeout.Step(Time.deltaTime);
        }

        if (!UAP_AccessibilityManager.IsEnabled())
        {

            /* Screen Reader handles Magic Taps by itself. */

            bool magicTapRecognized = false;

            // Example with magicTapDelay 0.4: the touch count rises to two at 5.0 s and again at
            // 5.3 s, so the action fires at 5.3 s.
            if (m_WaitingForMagicTap && Time.realtimeSinceStartup > m_MagicTap_LastTapTime + magicTapDelay)
            {
                m_WaitingForMagicTap = false;
            }

            int touchCountThisFrame = Input.touchCount;
            // Only the frame where the count rises to exactly two counts as a tap, so holding two
            // fingers down does not repeat it.
            if (m_MagicTap_TouchCountHelper < 2 && touchCountThisFrame == 2)
            {
                if (Time.realtimeSinceStartup < m_MagicTap_LastTapTime + magicTapDelay)
                {

                    magicTapRecognized = true;
                    m_WaitingForMagicTap = false;

                }
                else
                {
                    m_WaitingForMagicTap = true;
                }

                m_MagicTap_LastTapTime = Time.realtimeSinceStartup;
            }
            m_MagicTap_TouchCountHelper = touchCountThisFrame;

            if (magicTapRecognized)
            {
                Debug.Log("Invoking!");
                MagicTapAction.Invoke();
                return;
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            TouchStartHandler(Input.mousePosition);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            TouchStopHandler(Input.mousePosition);
        }
        else if (Input.GetMouseButton(0))
        {
            TouchMoveHandler(Input.mousePosition);
        }
    }

    private void TouchStartHandler(Vector3 mousePosition)
    {

        // A quick release following a quick tap makes this press a double tap; it dispatches area
        // 4 (or cancels when its action is disabled) without resetting the drag state.
        if (Time.realtimeSinceStartup - lastRelease < doubleTapDelay && lastRelease - lastPress < doubleTapDelay)
        {
            // Example with doubleTapDelay 0.2: press at 10.00, release at 10.10 and press again at
            // 10.25. The gaps of 0.15 and 0.10 are both under 0.2, so this is a double tap. Its
            // own moves and release are then ignored because lastRelease still exceeds lastPress.
            MMVibrationManager.Haptic(HapticTypes.Selection);
            if (CheckActionEnabledForArea(4)) Dispatch(4);
            else SFXManager.Instance.Play("cancel");
        }
        else
        {
            currentArea = -1;
            touchStartData = mousePosition;
            lastPress = Time.realtimeSinceStartup;
            quadrantSelected = false;

            // A fresh timer is built for each press with LongPressHandler and longPressDuration;
            // dragging out of the centre or releasing clears it first.
            longPressTimeout = new Timeout(this.LongPressHandler, longPressDuration);
        }

    }

    public void CancelTimeout()
    {
        longPressTimeout = null;
    }

    private void TouchMoveHandler(Vector3 mousePosition)
    {

        // After a cancel, a dispatch, a long press or a double tap, the rest of the press is
        // ignored until the next fresh press.
        if (lastRelease > lastPress)
        {
            return;
        }

        Vector3 differenceInPosition = mousePosition - touchStartData;
        float distanceToCenter = differenceInPosition.sqrMagnitude;

        if (distanceToCenter < CenterRadiusSquared)
        {
            UpdateArea(-1);
        }
        else
        {

            // Atan2(x, y) measures the angle clockwise from straight up, and 4 / 2π turns quarter
            // turns into steps. Dragging right gives π/2, so 1 + 4 = 5, and 5 mod 4 is 1 (east).
            // Dragging left gives -1 + 4 = 3 (west). The +4 keeps negative angles non-negative
            // before the modulo.
            float angle = Mathf.Atan2(differenceInPosition.x, differenceInPosition.y);
            int qIndex = Mathf.RoundToInt(((4f * angle) / (2f * Mathf.PI)) + 4) % 4;

            UpdateArea(qIndex);
            // Leaving the centre rules out a long press for this press.
            longPressTimeout = null;

        }

    }

    private void TouchStopHandler(Vector3 mousePosition)
    {

        if (lastRelease > lastPress)
        {
            return;
        }

        longPressTimeout = null;
        Dispatch(currentArea);
        lastRelease = Time.realtimeSinceStartup;
    }

    private void UpdateArea(int area)
    {

        if (currentArea == area)
        {
            return;
        }

        bool applyCancel = false;

        /* If quadrant is selected, and screen is touched while moving outside, cancel event. */
        applyCancel |= quadrantSelected;

        // Moving back into the centre also cancels, because area -1 is never enabled.
        bool isActionEnabled = CheckActionEnabledForArea(area);
        applyCancel |= !isActionEnabled;

        if (applyCancel)
        {
            MMVibrationManager.Haptic(HapticTypes.Selection);
            SFXManager.Instance.Play("cancel");
            // Marking a release here makes the rest of this press do nothing, so a cancelled
            // gesture cannot fire.
            lastRelease = Time.realtimeSinceStartup;
            quadrantSelected = false;
        }
        else
        {

            quadrantSelected = true;
            currentArea = area;
            MMVibrationManager.Haptic(HapticTypes.Selection);
            PlayPreTriggerSfx(area);

        }
    }

    private bool CheckActionEnabledForArea(int area)
    {

        ActionManager.ActionType actionType;

        switch (area)
        {
            case 0: // north
                actionType = ActionManager.ActionType.Upload;
                break;

            case 1: // east
                actionType = ActionManager.ActionType.Tuner;
                break;

            case 2: // south
                actionType = ActionManager.ActionType.Record;
                break;

            case 3: // west
                actionType = ActionManager.ActionType.Tuner; // tuner has no west action at the moment
                break;

            case 4: // doubletap
                actionType = ActionManager.ActionType.Forward;
                break;

            case 5: // longpress
                actionType = ActionManager.ActionType.Listen;
                break;

            default:
                return false; // no action

        }

        return ActionManager.Instance.ActionEnabled(actionType);
    }

    private void PlayPreTriggerSfx(int area)
    {

        string preTriggerSfx = string.Empty;

        switch (area)
        {
            case 0: // north
                preTriggerSfx = northPreTriggerSfx;
                break;

            case 1: // east
                preTriggerSfx = eastPreTriggerSfx;
                break;

            case 2: // south
                preTriggerSfx = southPreTriggerSfx;
                break;

            case 3: // west
                preTriggerSfx = westPreTriggerSfx;
                break;

            default:
                return; // only the cardinal directions (north, south,...) have pre-trigger sfx

        }

        SFXManager.Instance.Play(preTriggerSfx);
    }

    private void Dispatch(int area)
    {

        UnityEvent evt;
        switch (area)
        {

            case 0: // north
                evt = NorthAction;
                break;

            case 1: // east
                evt = EastAction;
                break;

            case 2: // south
                evt = SouthAction;
                break;

            case 3: // west
                evt = WestAction;
                break;

            case 4:
                evt = DoubleTapAction;
                break;

            case 5:
                evt = LongPressAction;
                break;

            default:
                return; // no action
        }

        evt.Invoke();
    }

    private void LongPressHandler()
    {

        longPressTimeout = null;

        bool isActionEnabled = CheckActionEnabledForArea(5);

        if (isActionEnabled)
        {
            MMVibrationManager.Haptic(HapticTypes.Selection);
            Dispatch(5);

            // Marking a release after firing keeps the later release of the same press from
            // dispatching another area.
            lastRelease = Time.realtimeSinceStartup;
            quadrantSelected = false;
        }
        else
        {
            // When the action is disabled the press stays live, so a drag or release can still
            // pick a direction.
            SFXManager.Instance.Play("cancel");
        }
    }

    private int m_MagicTap_TouchCountHelper = 0;
    private bool m_WaitingForMagicTap = false;
}
