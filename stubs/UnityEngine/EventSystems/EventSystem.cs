// Stand-in for Unity's EventSystem (UnityEngine.EventSystems) together with the standalone input
// module's keyboard part: it keeps the selected object and each frame moves the selection with the
// arrow keys and submits with Return.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        public bool sendNavigationEvents = true;

        static EventSystem()
        {
            Engine.Resetting += () => systems.Clear();
        }

        /// <summary>The most recently enabled event system.</summary>
        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[systems.Count - 1] : null; }
        }

        [field: NonSerialized] public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>Always false: selecting sends no events here, so no selection starts inside another.</summary>
        public bool alreadySelecting { get { return false; } }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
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
            if (currentSelectedGameObject == null) return;

            MoveDirection direction = MoveDirection.None;
            if (Input.GetKeyDown(KeyCode.UpArrow)) direction = MoveDirection.Up;
            else if (Input.GetKeyDown(KeyCode.DownArrow)) direction = MoveDirection.Down;
            else if (Input.GetKeyDown(KeyCode.LeftArrow)) direction = MoveDirection.Left;
            else if (Input.GetKeyDown(KeyCode.RightArrow)) direction = MoveDirection.Right;
            if (direction != MoveDirection.None)
            {
                var axisData = new AxisEventData(this);
                axisData.moveDir = direction;
                Send<IMoveHandler>(currentSelectedGameObject, h => h.OnMove(axisData));
            }

            if (currentSelectedGameObject != null && Input.GetKeyDown(KeyCode.Return))
            {
                var submitData = new BaseEventData(this);
                Send<ISubmitHandler>(currentSelectedGameObject, h => h.OnSubmit(submitData));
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
