// Stand-in for Rewired's InputMapper: after Start, the next keyboard key that goes down is bound to the action in the given map; with no key within the timeout it stops.
using System;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public class InputMapper
    {
        /// <summary>Seconds to wait for a key, as the library's default options.</summary>
        const float TimeoutSeconds = 5f;

        public static InputMapper Default { get; internal set; } = new InputMapper();

        /// <summary>Raised whenever listening ends: after a binding, or on the timeout.</summary>
        public event Action<StoppedEventData> StoppedEvent;

        Context context;
        int startFrame;
        float startTime;
        KeyCode consumedKey = KeyCode.None;
        int consumedFrame = -1;

        /// <summary>Listens from the next frame on.</summary>
        public void Start(Context mappingContext)
        {
            context = mappingContext;
            startFrame = Time.frameCount;
            startTime = Time.realtimeSinceStartup;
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
            if (key == KeyCode.None)
            {
                if (Time.realtimeSinceStartup - startTime >= TimeoutSeconds) Stop();
                return;
            }
            context.controllerMap.Add(context.actionId, context.actionRange == AxisRange.Negative ? Pole.Negative : Pole.Positive, key);
            consumedKey = key;
            consumedFrame = Time.frameCount;
            Stop();
        }

        void Stop()
        {
            context = null;
            try { StoppedEvent?.Invoke(new StoppedEventData()); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public class Context
        {
            public int actionId;
            public ControllerMap controllerMap;
            public AxisRange actionRange;
        }

        public class StoppedEventData
        {
        }
    }
}
