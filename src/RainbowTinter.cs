/*
 * Cycles an Image through fully saturated hues while debug mode is on, and shows it white
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class RainbowTinter : MonoBehaviour {

    private float progress = 0;
    public float speed;
    public Image target;

    void Update()
    {

        target.color = Color.white;

        if (!DebugModeManager.Instance.enabled)
        {
            return;
        }

        progress += Time.deltaTime * speed;

        target.color = Rainbow(progress);
    }

    public static Color Rainbow(float progress)
    {
        // Wraps progress to one turn of hue: 2.3 gives 0.3, and -0.25 gives 0.25.
        float hue = Mathf.Abs(progress % 1.0f);
        return Color.HSVToRGB(hue, 1.0f, 1.0f);
    }

}
