// Stand-in for UnityEngine.UI.Selectable: interactable state (with parent CanvasGroups), selection on press, automatic navigation.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IPointerDownHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;

        /// <summary>Turning it off drops the EventSystem's selection if this object holds it.</summary>
        public bool interactable
        {
            get => m_Interactable;
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                var es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject)
                    es.SetSelectedGameObject(null);
            }
        }

        public Graphic targetGraphic { get => m_TargetGraphic; set => m_TargetGraphic = value; }
        public Image image { get => m_TargetGraphic as Image; set => m_TargetGraphic = value; }
        public ColorBlock colors { get => m_Colors; set => m_Colors = value; }

        /// <summary>interactable, and no enabled CanvasGroup on this object or its parents has interactable off.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var group in t.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.interactable) return false;
            return true;
        }

        public Selectable FindSelectableOnDown() => FindSelectable(Vector3.down);
        public Selectable FindSelectableOnRight() => FindSelectable(Vector3.right);

        /// <summary>
        /// Automatic navigation: among the other active, interactable selectables whose centre lies ahead of this rect's
        /// edge in that direction, the one with the best (distance along the direction / squared distance); null if none.
        /// </summary>
        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            Vector3 from = transform.position;
            if (transform is RectTransform rt)
            {
                Rect r = rt.rect;
                Vector3 local = Quaternion.Inverse(rt.rotation) * dir;
                float m = Math.Max(Math.Abs(local.x), Math.Abs(local.y));
                Vector2 edge = m == 0 ? r.center : r.center + new Vector2(r.width * local.x * 0.5f / m, r.height * local.y * 0.5f / m);
                from = rt.TransformPoint(edge);
            }
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (var sel in FindObjectsOfType<Selectable>())
            {
                if (sel == this || !sel.IsInteractable()) continue;
                Vector3 to = sel.transform is RectTransform srt ? srt.TransformPoint(srt.rect.center) : sel.transform.position;
                Vector3 v = to - from;
                float dot = Vector3.Dot(dir, v);
                if (dot <= 0) continue;
                float score = dot / v.sqrMagnitude;
                if (score > bestScore) { bestScore = score; best = sel; }
            }
            return best;
        }

        /// <summary>A left press selects this object in EventSystem.current when it is interactable.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }

        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    [Serializable]
    public struct ColorBlock
    {
        [SerializeField] Color m_NormalColor;
        [SerializeField] Color m_HighlightedColor;

        public Color normalColor { get => m_NormalColor; set => m_NormalColor = value; }
        public Color highlightedColor { get => m_HighlightedColor; set => m_HighlightedColor = value; }

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            m_NormalColor = new Color32(255, 255, 255, 255),
            m_HighlightedColor = new Color32(245, 245, 245, 255),
        };
    }
}
