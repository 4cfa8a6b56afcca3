/*
 * Feeds bar-visualizer settings into a UI material. Each time the graphic asks for its material, a
 * new copy gets the bar count, textures, omitted bar index and animation timing. ResetAnimation
 * stores the current level time as the start and marks the Image's material dirty, so a copy
 * carrying that time is built.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using SELROFEN;

public class FakeBarVisualizerMaterialModifier : UIMaterialModifier
{
    public Texture Bar_Texture;
    public Texture Animation_Gradient;
    public float Bar_Count = 64;
    public int Omit_Bar_Index = 16;

    /// <summary>
    /// Stays at -9999 until ResetAnimation sets it to the current level time.
    /// </summary>
    float Animation_Start_Time = -9999;
    public float Animation_Duration = 2;
    Material tempMaterial;

    [Button]
    public void ResetAnimation()
    {
        Animation_Start_Time = Time.timeSinceLevelLoad;
        // Needs an Image on the same object; marking it dirty makes the graphic request its
        // material again.
        this.transform.GetComponent<Image>().SetMaterialDirty();
    }
    
    private void Start()
    {
        
    }

    public override Material GetModifiedMaterial(Material material)
    {
        // create a temp material before setting properties, this way
        // the original material won't be modified; the previous one is destroyed
        if (tempMaterial != null) DestroyImmediate(tempMaterial);
        tempMaterial = Instantiate(material);
        tempMaterial.SetFloat("_Bar_Count", Bar_Count);
        tempMaterial.SetTexture("_Bar_Texture", Bar_Texture);
        tempMaterial.SetTexture("_Animation_Gradient", Animation_Gradient);
        tempMaterial.SetInt("_Omit_Bar_Index", Omit_Bar_Index);
        tempMaterial.SetFloat("_Animation_Start_Time", Animation_Start_Time);
        tempMaterial.SetFloat("_Animation_Duration", Animation_Duration);
        return base.GetModifiedMaterial(tempMaterial);
    }
}
