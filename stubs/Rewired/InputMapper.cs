// Stand-in for Rewired's InputMapper: after Start, the next keyboard key that goes down is bound to the action in the given map.
using System;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public class InputMapper
    {
        public static InputMapper Default { get; internal set; } = new InputMapper();

        public event Action<InputMappedEventData> InputMappedEvent;

        Context context;
        Pole pole;
        int startFrame;
        KeyCode consumedKey = KeyCode.None;
        int consumedFrame = -1;

        /// <summary>Listens from the next frame on; an axis action takes the pole of its last deleted binding, else Positive.</summary>
        public void Start(Context mappingContext)
        {
            context = mappingContext;
            ControllerMap map = mappingContext.controllerMap;
            pole = map.deletedPoles.TryGetValue(mappingContext.actionId, out Pole deleted) ? deleted : Pole.Positive;
            map.deletedPoles.Clear();
            startFrame = Time.frameCount;
        }

        /// <summary>True for the key that was just bound, during the frame it went down.</summary>
        internal bool Consumed(KeyCode key)
        {
            return key == consumedKey && consumedFrame == Time.frameCount;
        }

        internal void Poll()
        {
            if (context == null || Time.frameCount <= startFrame) return;
            KeyCode key = ReInput.KeyboardKeys.FirstOrDefault(Input.GetKeyDown);
            if (key == KeyCode.None) return;
            context.controllerMap.Add(context.actionId, pole, key);
            context = null;
            consumedKey = key;
            consumedFrame = Time.frameCount;
            try { InputMappedEvent?.Invoke(new InputMappedEventData()); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public class Context
        {
            public int actionId;
            public ControllerMap controllerMap;
        }

        public class InputMappedEventData
        {
        }
    }
}
