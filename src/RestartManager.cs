/*
 * Restarts the game from scene 0 with progress cleared, either on F1 or after an idle period when
 * autoRestart is on.
 */
using UnityEngine;

public class RestartManager : MonoBehaviour {
    float lastTouch;
    public bool autoRestart;
    public float autoRestartSeconds;
	public string forceLocaleOnRestart;

    // Use this for initialization
    void Start () {
        lastTouch = 0;
    }
	
	// Update is called once per frame
	void Update () {
        // Any touch, key press or scroll resets the idle timer; otherwise it grows each frame
        // until it passes autoRestartSeconds.
        if (autoRestart)
        {
            if (Input.touchCount>0 || Input.anyKeyDown || (Input.GetAxis("Mouse ScrollWheel") != 0f))
            {
                lastTouch = 0;
            }
            else
            {
                lastTouch += Time.deltaTime;
            }

            if (lastTouch > autoRestartSeconds)
            {
                RestartGame();
            }
        }
        if (Input.GetKeyDown(KeyCode.F1))
        {
            RestartGame();
        }			
    }

    /// <summary>
    /// Clears only the progress save, so checkpoints and the reached ending are kept.
    /// </summary>
    static public void RestartGame()
    {
        SaveManager.Instance.ClearProgress();
        Application.LoadLevel(0);
    }

    public void RestartGameNonStatic()
    {
        RestartGame();
    }

}
