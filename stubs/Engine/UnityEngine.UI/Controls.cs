// Stands in for UnityEngine.UI's controls: Selectable, Button, InputField, Dropdown, ScrollRect: state and events, no drawing.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        Graphic targetGraphicValue;

        /// <summary>The graphic set for it, else the first graphic on its own object (as the editor would set it).</summary>
        public Graphic targetGraphic { get { return targetGraphicValue ?? GetComponent<Graphic>(); } set { targetGraphicValue = value; } }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

        /// <summary>Whether a pointer can use it now: active, enabled, interactable, and no CanvasGroup above forbids it.</summary>
        public bool IsInteractable()
        {
            if (!interactable) return false;
            // Every CanvasGroup up to the root counts; Unity stops climbing at a group with
            // ignoreParentGroups set.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable) return false;
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent onClickValue = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return onClickValue; } set { onClickValue = value; } }

        /// <summary>A click reaches onClick only when the button is active, enabled and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Clicks of any button reach onClick here; Unity's Button ignores all but the left
            // button.
            if (!isActiveAndEnabled || !IsInteractable()) return;
            onClickValue.Invoke();
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        string textValue = "";
        OnChangeEvent onValueChangedValue = new OnChangeEvent();

        public OnChangeEvent onValueChanged { get { return onValueChangedValue; } set { onValueChangedValue = value; } }

        public string text
        {
            get { return textValue; }
            set
            {
                string v = value ?? "";
                if (v == textValue) return;
                textValue = v;
                onValueChangedValue.Invoke(v);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        int valueField;
        DropdownEvent onValueChangedValue = new DropdownEvent();

        public DropdownEvent onValueChanged { get { return onValueChangedValue; } set { onValueChangedValue = value; } }

        public int value
        {
            get { return valueField; }
            set
            {
                // Any int is kept as given; Unity's Dropdown clamps it to the index range of its
                // options.
                if (value == valueField) return;
                valueField = value;
                onValueChangedValue.Invoke(value);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        ScrollRectEvent onValueChangedValue = new ScrollRectEvent();
        Vector2 normalizedPositionValue = new Vector2(0f, 1f);

        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public ScrollRectEvent onValueChanged { get { return onValueChangedValue; } set { onValueChangedValue = value; } }

        public Vector2 normalizedPosition
        {
            get { return normalizedPositionValue; }
            set
            {
                // The event fires at once from the setter; Unity moves the content here and raises
                // the event later, in LateUpdate.
                if (value == normalizedPositionValue) return;
                normalizedPositionValue = value;
                onValueChangedValue.Invoke(value);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return normalizedPositionValue.x; }
            set { normalizedPosition = new Vector2(value, normalizedPositionValue.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return normalizedPositionValue.y; }
            set { normalizedPosition = new Vector2(normalizedPositionValue.x, value); }
        }
    }
}
