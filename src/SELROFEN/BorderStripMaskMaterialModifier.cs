/*
 * Copies inspector-set border strip settings into a private copy of a UI graphic's material: four
 * side strip textures, border widths, animation speed, offsets, scale, outline colours, a tip
 * texture and the RectTransform's size. Unity UI's Graphic hands its material to
 * GetModifiedMaterial when it rebuilds its material, and inspector edits trigger such rebuilds
 * through the base class's OnValidate.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

namespace SELROFEN
{
	public class BorderStripMaskMaterialModifier : UIMaterialModifier
	{
		[Space]
		[Title("Mask Image", "Horizontal strips, top towards the center", titleAlignment: TitleAlignments.Centered, showHorizontalLine: true, bold: true)]
		public Texture Strip_Texture_N;
		public Texture Strip_Texture_E;
		public Texture Strip_Texture_S;
		public Texture Strip_Texture_W;
		
		[Title("Border Width", "in pixels", titleAlignment: TitleAlignments.Centered, showHorizontalLine: true, bold: true)]
		public Vector4 Border_Width = new Vector4(64, 64, 64, 64);
		
		[Space]
		[Title("Animation Speed", "Animations per second", titleAlignment: TitleAlignments.Centered, showHorizontalLine: true, bold: true)]
		public float Animation_Speed = 4f;
		
		[Space]
		[Title("Longitudinal Offset (initial)", "Positive clockwise, 0-1", titleAlignment: TitleAlignments.Centered, showHorizontalLine: true, bold: true)]
		public Vector4 X_Offset = new Vector4(0, 0.25f, 0.5f, 0.75f);
		
		[Title("Longitudinal Offset (step)", "Positive clockwise, 0-1", titleAlignment: TitleAlignments.Centered, showHorizontalLine: true, bold: true)]
		public Vector4 X_Offset_Step = new Vector4(0.3f, 0.3f, 0.3f, 0.3f);
		
		[Title("Longitudinal Scale", titleAlignment: TitleAlignments.Centered, showHorizontalLine: true, bold: true)]
		public Vector4 X_Scale = new Vector4(1f, 1f, 1f, 1f);
		
		[Title("Transversal Offset", "Positive towards quad center, in pixels", titleAlignment: TitleAlignments.Centered, showHorizontalLine: true, bold: true)]
		public Vector4 Y_Offset = new Vector4(0, 0, 0, 0);
		
		[Space]
		public Color Outline1_Color = Color.white;
		
		[Space]
		public Texture Tip_Texture;
		public Color Outline2_Color;
		public float Tip_Position;
		
		/// <summary>
		/// Material copy owned by this component; each call to GetModifiedMaterial replaces it.
		/// </summary>
		private Material mat;
		
		private void Start()
		{
		}
		
		public override Material GetModifiedMaterial(Material material)
		{
			// Settings go on a copy, so the source material, which other graphics may share, keeps
			// its values; the previous copy is destroyed so rebuilds don't pile up.
			if (mat != null) DestroyImmediate(mat);
			mat = Instantiate(material);
			mat.SetVector("_Border_Width", Border_Width);
			mat.SetFloat("_Animation_Speed", Animation_Speed);
			// The first and fourth components are negated, so with the default (0, 0.25, 0.5,
			// 0.75) the shader receives (0, 0.25, 0.5, -0.75). The step on the next line is
			// flipped the same way.
			mat.SetVector("_X_Offset", Vector4.Scale(X_Offset, new Vector4(-1, 1, 1, -1)));
			mat.SetVector("_X_Offset_Step", Vector4.Scale(X_Offset_Step, new Vector4(-1, 1, 1, -1)));
			mat.SetVector("_X_Scale", X_Scale);
			// Only the third component is shifted: the default all-zero Y_Offset reaches the
			// shader as (0, 0, -150, 0).
			mat.SetVector("_Y_Offset", Y_Offset - new Vector4(0, 0, 150, 0));
			mat.SetTexture("_Strip_Texture_N", Strip_Texture_N);
			mat.SetTexture("_Strip_Texture_E", Strip_Texture_E);
			mat.SetTexture("_Strip_Texture_S", Strip_Texture_S);
			mat.SetTexture("_Strip_Texture_W", Strip_Texture_W);
			mat.SetColor("_Outline1_Color", Outline1_Color);
			mat.SetTexture("_Tip_Texture", Tip_Texture);
			mat.SetColor("_Outline2_Color", Outline2_Color);
			mat.SetFloat("_Tip_Position", Tip_Position);
			
			// The rect is read when this call runs, so the stored size only changes on the next
			// material rebuild. The cast fails if the object has a plain Transform.
			Rect rect = ((RectTransform)transform).rect;
			mat.SetVector("_Rect_Dimensions", new Vector2(rect.width, rect.height));
			
			// The base returns its argument unchanged, so the graphic renders with the copy.
			return base.GetModifiedMaterial(mat);
		}
	}
}
