/*
 * Keeps a debug-mode flag stored in PlayerPrefs, toggled directly or after ten ToggleProgress
 * calls, and builds a text label naming the sequence and station now shown.
 */
using UnityEngine;

/// <summary>
/// DebugModeManager controls debug settings and display.
/// </summary>
public class DebugModeManager : MonoBehaviour
{
    public bool enabled;

    private int progress;
    public MenuStateMachine.MenuStateMachine mainMenuMSM;

    private static DebugModeManager instance;

    public static DebugModeManager Instance => instance;


    private void Awake()
    {
        instance = this;
        if (PlayerPrefs.HasKey("DebugMode"))
        {
            enabled = PlayerPrefs.GetInt("DebugMode") == 1;
        }
    }
    public void Toggle()
    {
        enabled = !enabled;
        PlayerPrefs.SetInt("DebugMode", enabled ? 1 : 0);
        this.mainMenuMSM.Init("main");
    }
    public void ToggleProgress()
    {
        this.progress++;
        // The tenth call toggles debug mode and restarts the count at zero.
        if (progress == 10)
        {
            this.progress = 0;
            Toggle();
        }
    }

    public string GetDebugSequenceInfo()
    {
        Station s = TunerManager.Instance.currentStation;
        Sequence c;
        if (RecordManager.Instance.isListening || RecordManager.Instance.isRecording)
        {
            c = RecordManager.Instance.currentRecord;
        }
        else
        {
            c = s == null ? null : s.currentSequence;
        }
        // For a replay, the label shows the station's replayCache id; with no station tuned it
        // falls back to the sequence's own id.
        string seq = c == null ? string.Empty : c.isReplay && s != null ? s.replayCache.sequence_id : c.id;

        return "Sequence " + seq + (c != null && c.isReplay ? " (REPLAY)" : string.Empty) + (s == null ? string.Empty : "\nStation " + s.id) ;
    }
}
