// Stands in for the Unity engine: the UI components, events, event triggers and TextMeshPro types
// that the game's scripts use.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Text : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Slider : Component
    {
        /// <summary>
        /// The range is fixed at 0..1 here. Unity's Slider clamps to its minValue and maxValue,
        /// which can be changed from their defaults of 0 and 1.
        /// </summary>
        float _value;
        /// <summary>Held within 0..1.</summary>
        public float value { get { return _value; } set { _value = value < 0 ? 0 : value > 1 ? 1 : value; } }
    }

    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Component
    {
        public string text = "";
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    public enum EventTriggerType { PointerClick }

    public class BaseEventData { }

    public class EventTrigger : Component
    {
        public List<Entry> triggers = new List<Entry>();

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public class TriggerEvent : UnityEvent<BaseEventData> { }
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TextMeshProUGUI : Component
    {
        public string text = "";
    }

    public class TMP_Dropdown : Component
    {
        public int value;
    }
}
