// Stand-in for Unity's UIBehaviour (UnityEngine.EventSystems): the MonoBehaviour the UI components
// and the event system share, with IsActive().
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        /// <summary>True while the component is enabled on an active object.</summary>
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
