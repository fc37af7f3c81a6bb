// Stand-in for TMPro.TMP_InputField: text raises onValueChanged when it changes; selection raises onSelect/onDeselect; selecting or clicking focuses it.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }
        [Serializable]
        public class SelectionEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] Graphic m_Placeholder;
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] SelectionEvent m_OnSelect = new SelectionEvent();
        [SerializeField] SelectionEvent m_OnDeselect = new SelectionEvent();
        [NonSerialized] bool m_Focused;

        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public SelectionEvent onSelect { get => m_OnSelect; set => m_OnSelect = value; }
        public SelectionEvent onDeselect { get => m_OnDeselect; set => m_OnDeselect = value; }

        /// <summary>Shown (enabled) while the text is empty.</summary>
        public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; UpdatePlaceholder(); } }

        public string text
        {
            get => m_Text;
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                UpdatePlaceholder();
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        /// <summary>True from selection (when active and interactable) until deselection.</summary>
        public bool isFocused => m_Focused;

        /// <summary>A left click focuses an active, interactable field (places the caret in TMP).</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) m_Focused = true;
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            m_OnSelect.Invoke(m_Text);
            // Focus is set at once here. TMP activates the field in its next LateUpdate, so
            // isFocused turns true a frame later there.
            if (IsActive() && IsInteractable()) m_Focused = true;
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            m_Focused = false;
            base.OnDeselect(eventData);
            m_OnDeselect.Invoke(m_Text);
        }

        void UpdatePlaceholder()
        {
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }
    }
}
