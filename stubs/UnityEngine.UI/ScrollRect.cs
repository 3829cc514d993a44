// Stand-in for Unity UI's ScrollRect: dragging moves the content within its bounds, and the horizontal normalized position is read from and written to the content's position; nothing is drawn, and nothing glides on after a drag.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// The content is taken as anchored at the viewport's top left with its pivot there, as in Unity's
    /// default scroll view; movement is clamped to the content's bounds.
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        Vector2 _pointerStart, _contentStart;
        bool _dragging;

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }

        RectTransform ViewRect { get { return viewport != null ? viewport : (RectTransform)transform; } }
        Vector2 Hidden { get { return content.rect.size - ViewRect.rect.size; } }

        /// <summary>0 at the left, 1 at the right.</summary>
        public float horizontalNormalizedPosition
        {
            get
            {
                if (content == null) return 0f;
                var x = content.anchoredPosition.x;
                return Hidden.x <= 0f ? (0f > x ? 1f : 0f) : -x / Hidden.x;
            }
            set
            {
                if (content == null) return;
                var p = content.anchoredPosition;
                p.x = -value * Hidden.x;
                content.anchoredPosition = p;
            }
        }

        /// <summary>The content has no velocity of its own here, so there is nothing to stop.</summary>
        public void StopMovement() { }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null) return;
            _pointerStart = eventData.position;
            _contentStart = content.anchoredPosition;
            _dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || !IsActive() || content == null) return;
            var p = _contentStart + (eventData.position - _pointerStart);
            p.x = Mathf.Clamp(p.x, -Mathf.Max(Hidden.x, 0f), 0f);
            p.y = Mathf.Clamp(p.y, 0f, Mathf.Max(Hidden.y, 0f));
            content.anchoredPosition = p;
        }

        public virtual void OnEndDrag(PointerEventData eventData) { _dragging = false; }
    }
}
