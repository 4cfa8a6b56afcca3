// Stand-in for Unity's EventSystem (UnityEngine.EventSystems) together with the standalone input
// module's keyboard part: it keeps the selected object, tells objects they are selected and
// deselected, and each frame moves the selection with the arrow keys and submits with Return.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        public bool sendNavigationEvents = true;

        [NonSerialized] GameObject selected;
        [NonSerialized] bool selecting;

        static EventSystem()
        {
            Engine.Resetting += () => systems.Clear();
        }

        /// <summary>The most recently enabled event system, or the one assigned here.</summary>
        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[systems.Count - 1] : null; }
            set
            {
                if (value == null || !systems.Remove(value)) return;
                systems.Add(value);
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }

        /// <summary>True while a selection change is sending its select and deselect events.</summary>
        public bool alreadySelecting
        {
            get { return selecting; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            selecting = true;
            try
            {
                if (selected == this.selected) return;
                Send<IDeselectHandler>(this.selected, h => h.OnDeselect(pointer));
                this.selected = selected;
                Send<ISelectHandler>(selected, h => h.OnSelect(pointer));
            }
            finally
            {
                selecting = false;
            }
        }

        protected virtual void OnEnable()
        {
            systems.Remove(this);
            systems.Add(this);
        }

        protected virtual void OnDisable()
        {
            systems.Remove(this);
        }

        /// <summary>
        /// The input module's keyboard work, done only by the current event system and only while
        /// navigation events are sent: arrows move, Return submits.
        /// </summary>
        protected virtual void Update()
        {
            if (current != this || !sendNavigationEvents) return;
            if (selected == null) return;

            MoveDirection direction = MoveDirection.None;
            if (Input.GetKeyDown(KeyCode.UpArrow)) direction = MoveDirection.Up;
            else if (Input.GetKeyDown(KeyCode.DownArrow)) direction = MoveDirection.Down;
            else if (Input.GetKeyDown(KeyCode.LeftArrow)) direction = MoveDirection.Left;
            else if (Input.GetKeyDown(KeyCode.RightArrow)) direction = MoveDirection.Right;
            if (direction != MoveDirection.None)
            {
                var axisData = new AxisEventData(this);
                axisData.moveDir = direction;
                Send<IMoveHandler>(selected, h => h.OnMove(axisData));
            }

            if (selected != null && Input.GetKeyDown(KeyCode.Return))
            {
                var submitData = new BaseEventData(this);
                Send<ISubmitHandler>(selected, h => h.OnSubmit(submitData));
            }
        }

        /// <summary>
        /// Calls the handler on every component of the object that implements it and is enabled on
        /// an active object; an exception in one handler is logged and the rest still run.
        /// </summary>
        static void Send<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
        {
            if (target == null) return;
            foreach (T handler in target.GetComponents<T>())
            {
                if (handler is Behaviour b && !b.isActiveAndEnabled) continue;
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
