// Stand-in for the TextMesh Pro engine package (not part of the game): texts, input fields and
// dropdowns as plain state with their events.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] protected string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public bool overrideColorTags;
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public enum ContentType { Standard, Password }
        public ContentType contentType;
        /// <summary>The text component that shows what was typed (a password as asterisks), ended by a zero-width space.</summary>
        public TMP_Text textComponent;
        string current = "";
        public string text
        {
            get => current;
            set
            {
                value ??= "";
                if (value == current) return;
                current = value;
                if (textComponent != null) textComponent.text = (contentType == ContentType.Password ? new string('*', value.Length) : value) + "\u200B";
                onValueChanged.Invoke(value);
            }
        }
        public bool isFocused => UnityEngine.EventSystems.EventSystem.current?.currentSelectedGameObject == gameObject;
    }

    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        public TMP_Text captionText;
        int current;
        /// <summary>Shows the chosen option from the start, as the engine's dropdown does.</summary>
        void Start() => RefreshShownValue();
        public int value
        {
            get => current;
            set
            {
                value = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (value == current) return;
                current = value;
                RefreshShownValue();
                onValueChanged.Invoke(value);
            }
        }
        /// <summary>
        /// v is stored without being clamped to the options, unlike TMP, which clamps it.
        /// </summary>
        public void SetValueWithoutNotify(int v) { current = v; RefreshShownValue(); }
        public void AddOptions(List<string> names) { foreach (var n in names) options.Add(new OptionData(n)); RefreshShownValue(); }
        public void AddOptions(List<OptionData> list) { options.AddRange(list); RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); current = 0; RefreshShownValue(); }
        public void RefreshShownValue() { if (captionText != null) captionText.text = current < options.Count ? options[current].text : ""; }
    }
}
