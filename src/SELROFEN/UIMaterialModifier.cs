/*
 * Base for components that change the material a sibling UI Graphic renders with: subclasses
 * override GetModifiedMaterial.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELROFEN
{
	public class UIMaterialModifier : MonoBehaviour, IMaterialModifier
	{
		protected Graphic _graphic;
		protected Graphic graphic
		{
			get
			{
				// A null lookup isn't cached, so GetComponent runs again on the next access.
				if (_graphic == null)
				{
					_graphic = GetComponent<Graphic>();
				}
				
				return _graphic;
			}
			set
			{
				_graphic = value;
			}
		}
		
		private void Start()
		{
		}
		
		private void OnValidate()
		{
			graphic.SetMaterialDirty();
		}
		
		public virtual Material GetModifiedMaterial(Material material)
		{
			return material;		
		}
	}
}
