// Stand-ins for Unity's UI (UnityEngine.UI), its events (UnityEngine.Events) and event system
// (UnityEngine.EventSystems). Nothing is drawn: the host presses buttons and flips toggles.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> m_calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_calls.Remove(call); }
        public void RemoveAllListeners() { m_calls.Clear(); }
        public void Invoke() { foreach (UnityAction call in m_calls.ToArray()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_calls.Remove(call); }
        public void RemoveAllListeners() { m_calls.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in m_calls.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour { }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;
    }

    /// <summary>Setting value clamps it (rounds it with wholeNumbers) and raises the change only when it changes.</summary>
    public class Slider : Behaviour
    {
        float m_value;
        public float minValue, maxValue = 1;
        public bool wholeNumbers, interactable = true;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get { return m_value; }
            set
            {
                float v = Math.Max(minValue, Math.Min(maxValue, wholeNumbers ? (float)Math.Round(value) : value));
                if (v == m_value) return;
                m_value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ToggleGroup : Behaviour
    {
        internal List<Toggle> m_toggles = new List<Toggle>();
    }

    /// <summary>Turned on in a group, it first turns the group's other toggles off, then raises its own change.</summary>
    public class Toggle : Behaviour
    {
        bool m_isOn;
        ToggleGroup m_group;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public ToggleGroup group
        {
            get { return m_group; }
            // Assigning null throws here and the toggle is never removed from an old group; Unity
            // accepts null and moves the toggle between groups.
            set { m_group = value; value.m_toggles.Add(this); }
        }

        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                // The group's only toggle that is on can be turned off here; Unity's ToggleGroup,
                // with allowSwitchOff false by default, keeps it on.
                if (value == m_isOn) return;
                if (value && m_group != null)
                    foreach (Toggle other in m_group.m_toggles.ToArray()) if (other != this) other.isOn = false;
                m_isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();
        /// <summary>A console host has no pointer over UI.</summary>
        public bool IsPointerOverGameObject() { return false; }
    }
}
