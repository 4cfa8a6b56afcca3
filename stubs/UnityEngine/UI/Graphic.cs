// Stand-in for Unity UI's graphics (UnityEngine.UI): Graphic with its colour and material, the
// material modifiers it runs when its material is marked dirty, and Image and the legacy Text.
using System;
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

        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;
        [NonSerialized] Material rendered;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>The shared default UI material used when none is assigned.</summary>
        public virtual Material defaultMaterial
        {
            get
            {
                if (defaultGraphicMaterial == null)
                {
                    defaultGraphicMaterial = new Material();
                    defaultGraphicMaterial.name = "Default UI Material";
                }
                return defaultGraphicMaterial;
            }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set
            {
                if (m_Material == value) return;
                m_Material = value;
                SetMaterialDirty();
            }
        }

        /// <summary>The material after every IMaterialModifier on this object has had its turn.</summary>
        public virtual Material materialForRendering
        {
            get
            {
                Material current = material;
                foreach (IMaterialModifier modifier in GetComponents<IMaterialModifier>())
                    current = modifier.GetModifiedMaterial(current);
                return current;
            }
        }

        /// <summary>The material the last rebuild produced (what would be drawn).</summary>
        public Material renderedMaterial
        {
            get { return rendered; }
        }

        /// <summary>
        /// Rebuilds the drawn material now through the modifiers; does nothing while the graphic is
        /// not active, and is rebuilt again when it is enabled.
        /// </summary>
        public virtual void SetMaterialDirty()
        {
            if (!IsActive()) return;
            rendered = materialForRendering;
        }

        protected virtual void OnEnable()
        {
            SetMaterialDirty();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] bool m_Maskable = true;

        public bool maskable
        {
            get { return m_Maskable; }
            set { m_Maskable = value; }
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }

    /// <summary>The legacy UI text.</summary>
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField] FontStyle m_FontStyle = FontStyle.Normal;

        /// <summary>Null is stored as the empty string.</summary>
        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }

        public HorizontalWrapMode horizontalOverflow
        {
            get { return m_HorizontalOverflow; }
            set { m_HorizontalOverflow = value; }
        }

        public VerticalWrapMode verticalOverflow
        {
            get { return m_VerticalOverflow; }
            set { m_VerticalOverflow = value; }
        }

        public FontStyle fontStyle
        {
            get { return m_FontStyle; }
            set { m_FontStyle = value; }
        }
    }
}
