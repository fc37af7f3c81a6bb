// Stand-in for TMPro.TMP_Dropdown: options, a value setter that clamps and raises onValueChanged, and the caption it shows.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }

            public string text { get => m_Text; set => m_Text = value; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] TMP_Text m_CaptionText;
        [SerializeField] Graphic m_Placeholder;
        [SerializeField] int m_Value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public TMP_Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
        /// <summary>With a placeholder, value can be -1 (nothing chosen, placeholder shown); without one the lowest value is 0.</summary>
        public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; RefreshShownValue(); } }
        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        /// <summary>
        /// Ignored when unchanged or when there are no options; otherwise clamped to [-1 with a placeholder, else 0,
        /// options.Count - 1], shown, and onValueChanged raised with the clamped value.
        /// </summary>
        public int value
        {
            get => m_Value;
            set
            {
                if (value == m_Value || m_Options.Count == 0) return;
                m_Value = Mathf.Clamp(value, m_Placeholder != null ? -1 : 0, m_Options.Count - 1);
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        /// <summary>Appends the options (no event).</summary>
        public void AddOptions(List<string> options)
        {
            foreach (var s in options) m_Options.Add(new OptionData(s));
            RefreshShownValue();
        }

        /// <summary>Removes every option; value becomes -1 with a placeholder, else 0 (no event).</summary>
        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = m_Placeholder != null ? -1 : 0;
            RefreshShownValue();
        }

        /// <summary>Caption shows the chosen option's text ("" when none); the placeholder is enabled while nothing is chosen.</summary>
        public void RefreshShownValue()
        {
            OptionData data = m_Options.Count > 0 && m_Value >= 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)] : null;
            if (m_CaptionText != null) m_CaptionText.text = data != null && data.text != null ? data.text : "";
            if (m_Placeholder != null) m_Placeholder.enabled = m_Options.Count == 0 || m_Value == -1;
        }
    }
}
