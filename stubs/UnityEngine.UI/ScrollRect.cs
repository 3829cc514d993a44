// Stand-in for Unity UI's ScrollRect: dragging moves the content within its bounds, the content glides on with its velocity after a drag, and normalizedPosition is read from and written to the content's position; nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// The content is taken as anchored at the viewport's top left with its pivot there, as in Unity's
    /// default scroll view; movement is clamped to the content's bounds.
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        ScrollRectEvent _onValueChanged = new ScrollRectEvent();
        Vector2 _pointerStart, _contentStart, _prevPosition;
        bool _dragging;

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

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
            set { SetNormalized(value, 0); }
        }

        /// <summary>1 at the top, 0 at the bottom.</summary>
        public float verticalNormalizedPosition
        {
            get
            {
                if (content == null) return 0f;
                var rect = content.rect.size;
                var minY = content.anchoredPosition.y - rect.y;
                var viewMinY = -ViewRect.rect.size.y;
                return Hidden.y <= 0f ? (viewMinY > minY ? 1f : 0f) : (viewMinY - minY) / Hidden.y;
            }
            set { SetNormalized(value, 1); }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }

        void SetNormalized(float value, int axis)
        {
            if (content == null) return;
            var p = content.anchoredPosition;
            if (axis == 0) p.x = -value * Hidden.x;
            else p.y = (1f - value) * Hidden.y;
            content.anchoredPosition = p;
        }

        public void StopMovement() { velocity = Vector2.zero; }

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
            SetContentPosition(_contentStart + (eventData.position - _pointerStart));
        }

        public virtual void OnEndDrag(PointerEventData eventData) { _dragging = false; }

        void SetContentPosition(Vector2 p)
        {
            var current = content.anchoredPosition;
            if (!horizontal) p.x = current.x;
            if (!vertical) p.y = current.y;
            p.x = Mathf.Clamp(p.x, -Mathf.Max(Hidden.x, 0f), 0f);
            p.y = Mathf.Clamp(p.y, 0f, Mathf.Max(Hidden.y, 0f));
            content.anchoredPosition = p;
        }

        /// <summary>Follows the drag's speed while dragging; afterwards glides on and slows down, as Unity's inertia does.</summary>
        protected virtual void LateUpdate()
        {
            if (content == null) return;
            var dt = Time.unscaledDeltaTime;
            if (_dragging && dt > 0f)
            {
                var v = (content.anchoredPosition - _prevPosition) / dt;
                velocity = velocity + (v - velocity) * Mathf.Clamp01(dt * 10f);
            }
            else if (velocity != Vector2.zero)
            {
                var v = inertia ? velocity * Mathf.Pow(decelerationRate, dt) : Vector2.zero;
                if (Mathf.Abs(v.x) < 1f) v.x = 0f;
                if (Mathf.Abs(v.y) < 1f) v.y = 0f;
                var wanted = content.anchoredPosition + v * dt;
                SetContentPosition(wanted);
                // At the content's edge the glide stops, as clamped movement does in Unity.
                if (content.anchoredPosition.x != wanted.x) v.x = 0f;
                if (content.anchoredPosition.y != wanted.y) v.y = 0f;
                velocity = v;
            }
            if (content.anchoredPosition != _prevPosition)
            {
                _prevPosition = content.anchoredPosition;
                onValueChanged.Invoke(normalizedPosition);
            }
        }
    }
}
