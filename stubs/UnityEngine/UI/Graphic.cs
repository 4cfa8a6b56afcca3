// Stand-in for Unity UI's graphics (UnityEngine.UI): Graphic with its colour and material, the
// material modifiers it runs when its material is marked dirty, and Image and the legacy Text.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A component that changes the material a Graphic on the same object draws with.</summary>
    public interface IMaterialModifier
    {
        Material GetModifiedMaterial(Material baseMaterial);
    }

    public abstract class Graphic : UIBehaviour
    {
        static Material defaultGraphicMaterial;

        public Color color { get; set; } = Color.white;

        /// <summary>
        /// Rebuilds the drawn material now: the shared default UI material goes through every
        /// IMaterialModifier on this object in turn. Does nothing while the graphic is not active,
        /// and is rebuilt again when it is enabled.
        /// </summary>
        public void SetMaterialDirty()
        {
            if (!IsActive()) return;
            if (defaultGraphicMaterial == null)
            {
                defaultGraphicMaterial = new Material();
                defaultGraphicMaterial.name = "Default UI Material";
            }
            Material current = defaultGraphicMaterial;
            foreach (IMaterialModifier modifier in GetComponents<IMaterialModifier>())
                current = modifier.GetModifiedMaterial(current);
        }

        protected virtual void OnEnable()
        {
            SetMaterialDirty();
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>The legacy UI text.</summary>
    public class Text : Graphic
    {
        public TextAnchor alignment { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        public FontStyle fontStyle { get; set; }
    }
}
