/*
 * Editor-created asset that stores how a speech bubble is drawn: four strip mask textures, a list
 * of tips that each pair a texture with a position, border widths, animation speed, offsets, scale
 * and a background color. It has no logic of its own, so every value is read by whatever renders
 * the bubble.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Bubble Style", menuName = "Radio/Bubble Style", order = 1)]
[System.Serializable]
public class BubbleStyleScriptableObject : ScriptableObject
{
    /// <summary>
    /// One tip drawn on the bubble: a texture plus a float that places it.
    /// </summary>
    [System.Serializable]
    public struct BubbleTip
    {
        public Texture Tip_Texture;
        public float Tip_Position;
    }

    [Space]
    [Sirenix.OdinInspector.TitleAttribute("Mask Image", "Horizontal strips, top towards the center")]
    public Texture Strip_Texture_N;
    public Texture Strip_Texture_E;
    public Texture Strip_Texture_S;
    public Texture Strip_Texture_W;
    
    [Space]
    public BubbleTip[] bubbleTips;
        
    [Sirenix.OdinInspector.TitleAttribute("Border Width", "in pixels")]
    public Vector4 Border_Width = new Vector4(64,64,64,64);

    [Space]
    [Sirenix.OdinInspector.TitleAttribute("Animation Speed", "Animations per second")]
    public float Animation_Speed = 4;

    [Space]
    [Sirenix.OdinInspector.TitleAttribute("Longitudinal Offset (initial)", "Positive clockwise, 0-1")]
    public Vector4 X_Offset = new Vector4(0,0.25f,0.5f,0.75f);

    [Sirenix.OdinInspector.TitleAttribute("Longitudinal Offset (step)", "Positive clockwise, 0-1")]
    public Vector4 X_Offset_Step = new Vector4(0.3f, 0.3f, 0.3f, 0.3f);

    [Sirenix.OdinInspector.TitleAttribute("Longitudinal Scale")]
    public Vector4 X_Scale = new Vector4(1, 1, 1, 1);

    [Sirenix.OdinInspector.TitleAttribute("Transversal Offset", "Positive towards quad center, in pixels")]
    public Vector4 Y_Offset = new Vector4(0, 0, 0, 0);
    
    [Space]
    public Color Background_Color = Color.black;
}
