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
            None,
            Automatic,
            Explicit
        }

        public Mode mode;
        public Selectable selectOnUp;
        public Selectable selectOnDown;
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

        public virtual bool IsInteractable()
        {
            return m_Interactable;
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

        /// <summary>Moves the selection to the neighbour in that direction if it is active.</summary>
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
            if (next != null && next.IsActive())
                eventData.selectedObject = next.gameObject;
        }

        /// <summary>
        /// Explicit mode reads the up and down fields (nothing links left or right). Automatic picks
        /// the nearest active, interactable Selectable in that direction, by the centres of their
        /// rects, leaving out those with no navigation.
        /// </summary>
        Selectable FindNeighbour(MoveDirection dir)
        {
            if (navigation.mode == Navigation.Mode.Explicit)
                return dir == MoveDirection.Up ? navigation.selectOnUp : dir == MoveDirection.Down ? navigation.selectOnDown : null;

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
