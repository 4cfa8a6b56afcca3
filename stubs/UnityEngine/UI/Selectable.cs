// Stand-in for Unity UI's Selectable and Navigation (UnityEngine.UI): the base of Button, Toggle,
// Slider and the input field, with its interactable flag and its navigation to neighbouring
// Selectables.
using System;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        public Mode mode;
        public Selectable selectOnUp;
        public Selectable selectOnDown;
        public Selectable selectOnLeft;
        public Selectable selectOnRight;
    }

    public class Selectable : UIBehaviour, IMoveHandler
    {
        bool m_Interactable = true;

        /// <summary>Explicit by default: the game's menus wire their neighbours by hand.</summary>
        public Navigation navigation { get; set; } = new Navigation { mode = Navigation.Mode.Explicit };

        /// <summary>Turning it off while this object is selected clears the selection.</summary>
        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
            }
        }

        /// <summary>
        /// The interactable flag, and no enabled CanvasGroup on this object or above it (up to one
        /// that ignores parent groups) has interaction turned off.
        /// </summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (CanvasGroup group in t.gameObject.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled) continue;
                    if (!group.interactable) return false;
                    if (group.ignoreParentGroups) stop = true;
                }
                if (stop) break;
            }
            return true;
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }

        public virtual Selectable FindSelectableOnUp() { return FindNeighbour(MoveDirection.Up); }
        public virtual Selectable FindSelectableOnDown() { return FindNeighbour(MoveDirection.Down); }
        public virtual Selectable FindSelectableOnLeft() { return FindNeighbour(MoveDirection.Left); }
        public virtual Selectable FindSelectableOnRight() { return FindNeighbour(MoveDirection.Right); }

        /// <summary>Moves the selection to the neighbour in that direction if it is active and interactable.</summary>
        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = null;
            switch (eventData.moveDir)
            {
                case MoveDirection.Up: next = FindSelectableOnUp(); break;
                case MoveDirection.Down: next = FindSelectableOnDown(); break;
                case MoveDirection.Left: next = FindSelectableOnLeft(); break;
                case MoveDirection.Right: next = FindSelectableOnRight(); break;
            }
            if (next != null && next.IsActive() && next.IsInteractable())
                eventData.selectedObject = next.gameObject;
        }

        /// <summary>
        /// Explicit mode reads the navigation fields. Automatic (or Horizontal/Vertical on their
        /// axis) picks the nearest active, interactable Selectable in that direction, by the centres
        /// of their rects.
        /// </summary>
        Selectable FindNeighbour(MoveDirection dir)
        {
            Navigation nav = navigation;
            Navigation.Mode mode = nav.mode;
            if (mode == Navigation.Mode.Explicit)
            {
                switch (dir)
                {
                    case MoveDirection.Up: return nav.selectOnUp;
                    case MoveDirection.Down: return nav.selectOnDown;
                    case MoveDirection.Left: return nav.selectOnLeft;
                    default: return nav.selectOnRight;
                }
            }
            bool vertical = dir == MoveDirection.Up || dir == MoveDirection.Down;
            if (mode == Navigation.Mode.None) return null;
            if (mode == Navigation.Mode.Horizontal && vertical) return null;
            if (mode == Navigation.Mode.Vertical && !vertical) return null;

            float dx = dir == MoveDirection.Left ? -1 : dir == MoveDirection.Right ? 1 : 0;
            float dy = dir == MoveDirection.Down ? -1 : dir == MoveDirection.Up ? 1 : 0;
            Vector2 from = Centre(this);
            Selectable best = null;
            float bestScore = 0f;
            foreach (Selectable other in Engine.FindAll<Selectable>().ToList())
            {
                if (other == this || !other.IsActive() || !other.IsInteractable()) continue;
                if (other.navigation.mode == Navigation.Mode.None) continue;
                Vector2 to = Centre(other);
                float vx = to.x - from.x, vy = to.y - from.y;
                float along = vx * dx + vy * dy;
                if (along <= 0) continue;
                float score = along / (vx * vx + vy * vy);
                if (score > bestScore)
                {
                    bestScore = score;
                    best = other;
                }
            }
            return best;
        }

        static Vector2 Centre(Selectable s)
        {
            var corners = new Vector3[4];
            ((RectTransform)s.transform).GetWorldCorners(corners);
            return new Vector2((corners[0].x + corners[2].x) / 2, (corners[0].y + corners[2].y) / 2);
        }
    }
}
