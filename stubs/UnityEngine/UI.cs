// Stand-in of the Unity engine for this project (not the engine): UI widgets, events, the event
// system's selection and TextMeshPro texts. They keep what is set and give it back.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => (listeners ??= new List<UnityAction>()).Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in new List<UnityAction>(listeners ??= new List<UnityAction>())) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        /// <summary>
        /// This stub keeps fillAmount as set, while Unity clamps it to between 0 and 1.
        /// </summary>
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Behaviour
    {
        public bool isOn = true;
    }

    public class Slider : Behaviour
    {
        public float minValue = 0f;
        public float maxValue = 1f;
        [SerializeField] private float sliderValue;

        public float value
        {
            get => sliderValue;
            set => sliderValue = Mathf.Clamp(value, minValue, maxValue);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public class EventSystem : Behaviour
    {
        [NonSerialized] private GameObject selected;

        public static EventSystem current
        {
            get
            {
                EventSystem found = null;
                foreach (EventSystem es in FindObjectsOfType<EventSystem>()) if (es.enabled) found = es;
                return found;
            }
        }

        public GameObject currentSelectedGameObject => selected;

        public void SetSelectedGameObject(GameObject selection)
        {
            if (selection == selected) return;
            var data = new BaseEventData(this);
            if (selected != null) foreach (IDeselectHandler h in selected.GetComponents<IDeselectHandler>()) h.OnDeselect(data);
            selected = selection;
            if (selected != null) foreach (ISelectHandler h in selected.GetComponents<ISelectHandler>()) h.OnSelect(data);
        }
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public float fontSize = 36f;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public class TMP_Dropdown : Behaviour { }
}
