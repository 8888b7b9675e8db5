// Stand-in for the game engine (Unity): the UI components that the scripts and the host use.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        public float fillAmount = 1f;
        /// <summary>
        /// Empty in this stub; Unity resizes the RectTransform to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Selectable : MonoBehaviour
    {
        static int created;
        [NonSerialized] internal int order = ++created;
        public bool interactable = true;

        /// <summary>The active selectables of the scene, in creation order.</summary>
        public static List<Selectable> allSelectables =>
            Engine.objects.Where(o => !o.prefab && o.activeInHierarchy)
                .SelectMany(o => o.GetComponents<Selectable>()).Where(s => s.enabled).OrderBy(s => s.order).ToList();

        /// <summary>
        /// Neighbours here are chosen by creation order alone; Unity picks them from the navigation
        /// settings and the positions of the selectables on screen.
        /// </summary>
        public Selectable FindSelectableOnDown() => allSelectables.FirstOrDefault(s => s.order > order);
        public Selectable FindSelectableOnUp() => allSelectables.LastOrDefault(s => s.order < order);
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && eventData.button == PointerEventData.InputButton.Left) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && eventData.button == PointerEventData.InputButton.Left) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_Value;
        public float minValue = 0f, maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get => m_Value;
            set
            {
                value = Mathf.Clamp(value, minValue, maxValue);
                if (m_Value == value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;
        /// <summary>
        /// Setting the value raises nothing, because this stub has no onValueChanged; Unity's
        /// Scrollbar has one and invokes it when the value changes.
        /// </summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, 0f, 1f); }
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [SerializeField] string m_Text = "";
        public Text textComponent;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnValidateInput onValidateInput;
        public bool isFocused { get; private set; }

        public string text
        {
            get => m_Text;
            set
            {
                value = value ?? "";
                if (textComponent) textComponent.text = value;
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }

        void Awake()
        {
            if (textComponent) textComponent.text = m_Text;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && eventData.button == PointerEventData.InputButton.Left) ActivateInputField();
        }

        bool selectAll;

        /// <summary>Focus selects all the text, so that typing replaces it.</summary>
        public void ActivateInputField() => isFocused = selectAll = true;

        public void DeactivateInputField()
        {
            if (!isFocused) return;
            isFocused = false;
            onEndEdit.Invoke(m_Text);
        }

        /// <summary>Keys typed into the focused field, each passed through onValidateInput.</summary>
        public void Type(string typed)
        {
            foreach (char c in typed)
            {
                string current = selectAll ? "" : m_Text;
                selectAll = false;
                char added = onValidateInput != null ? onValidateInput(current, current.Length, c) : c;
                if (added != '\0') text = current + added;
            }
        }
    }

    /// <summary>A click shows the list: a copy of the template with an item (a Toggle and its Text)
    /// for each option; picking one sets the value and hides the list.</summary>
    public class Dropdown : Selectable, IPointerClickHandler
    {
        public RectTransform template;
        public Text itemText;
        GameObject list;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (list) { Hide(); return; }
            if (!template || !interactable) return;
            list = Instantiate(template.gameObject, transform);
            list.name = "DropdownList";
            var item = list.transform.Find(itemText.transform.parent.gameObject.name);
            for (int i = 0; i < options.Count; i++)
            {
                var copy = i == 0 ? item.gameObject : Instantiate(item.gameObject, item.parent);
                copy.name = "Item" + i;
                copy.transform.Find(itemText.gameObject.name).GetComponent<Text>().text = options[i].text;
                var toggle = copy.GetComponent<Toggle>();
                toggle.isOn = i == value;
                int index = i;
                toggle.onValueChanged.AddListener(on => { value = index; Hide(); });
            }
            list.SetActive(true);
        }

        public void Hide()
        {
            if (list) Destroy(list);
            list = null;
        }

        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        public List<OptionData> options = new List<OptionData>();
        [SerializeField] int m_Value;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public int value
        {
            get => m_Value;
            // Any int is stored here, and no caption text is updated; Unity's Dropdown clamps the
            // value to the range of the options and refreshes its shown caption.
            set { if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(value); }
        }
    }
}
