// Stand-in for Unity UI's Slider (UnityEngine.UI): a value kept between minValue and maxValue that
// raises onValueChanged when it changes; left and right arrows step it by a tenth of the range
// when there is no Selectable to move to on that side.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        float m_MinValue = 0f;
        float m_MaxValue = 1f;
        float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        /// <summary>Clamped to the bounds; a changed value raises onValueChanged.</summary>
        public virtual float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        void Set(float input)
        {
            float clamped = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_Value == clamped) return;
            m_Value = clamped;
            onValueChanged.Invoke(clamped);
        }

        float stepSize
        {
            get { return (m_MaxValue - m_MinValue) * 0.1f; }
        }

        /// <summary>Automatic navigation never leaves a slider sideways: the arrows move its value.</summary>
        public override Selectable FindSelectableOnLeft()
        {
            if (navigation.mode == Navigation.Mode.Automatic) return null;
            return base.FindSelectableOnLeft();
        }

        public override Selectable FindSelectableOnRight()
        {
            if (navigation.mode == Navigation.Mode.Automatic) return null;
            return base.FindSelectableOnRight();
        }

        public override void OnMove(AxisEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                if (eventData.moveDir == MoveDirection.Left && FindSelectableOnLeft() == null)
                {
                    Set(m_Value - stepSize);
                    return;
                }
                if (eventData.moveDir == MoveDirection.Right && FindSelectableOnRight() == null)
                {
                    Set(m_Value + stepSize);
                    return;
                }
            }
            base.OnMove(eventData);
        }
    }
}
