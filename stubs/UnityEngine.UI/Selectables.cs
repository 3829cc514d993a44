// Stand-in for Unity UI's Selectable and its controls (Button, Toggle and ToggleGroup, Slider), with ColorBlock and Navigation: they keep their state and fire their events as Unity does (a click or a press also makes the mouse Rewired's last active controller); nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
    }

    [Serializable]
    public struct Navigation
    {
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
    }

    public class Selectable : UIBehaviour, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white, highlightedColor = Color.white };
        public Navigation navigation { get; set; }

        /// <summary>Interactable, and no CanvasGroup above forbids it.</summary>
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var group = t.gameObject.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable) return false;
            }
            return true;
        }

        /// <summary>Makes this the EventSystem's selected object.</summary>
        public virtual void Select()
        {
            var system = EventSystem.current;
            if (system == null || system.alreadySelecting) return;
            system.SetSelectedGameObject(gameObject);
        }

        public Selectable FindSelectableOnLeft() { return navigation.selectOnLeft != null ? navigation.selectOnLeft : Neighbour(-1); }
        public Selectable FindSelectableOnRight() { return navigation.selectOnRight != null ? navigation.selectOnRight : Neighbour(1); }
        public Selectable FindSelectableOnUp() { return navigation.selectOnUp != null ? navigation.selectOnUp : Neighbour(-1); }
        public Selectable FindSelectableOnDown() { return navigation.selectOnDown != null ? navigation.selectOnDown : Neighbour(1); }

        /// <summary>Automatic navigation in its plainest form: the nearest active, interactable Selectable before (-1) or after (1) this one among its parent's children.</summary>
        Selectable Neighbour(int step)
        {
            for (var i = transform.GetSiblingIndex() + step; transform.parent != null && i >= 0 && i < transform.parent.childCount; i += step)
            {
                var next = transform.parent.GetChild(i).gameObject.GetComponent<Selectable>();
                if (next != null && next.IsActive() && next.IsInteractable()) return next;
            }
            return null;
        }

        // Hover and selection only change how the control is drawn, and nothing is drawn.
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return _onClick; } set { _onClick = value; } }

        /// <summary>A click: invokes onClick when the button is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Rewired.HostInput.UseController(Rewired.ControllerType.Mouse); // a click is the mouse's
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        ToggleEvent _onValueChanged = new ToggleEvent();
        ToggleGroup _group;
        bool _isOn;

        public ToggleEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

        /// <summary>A click: flips isOn when the toggle is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Rewired.HostInput.UseController(Rewired.ControllerType.Mouse);
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        /// <summary>Setting a new value tells onValueChanged; in a group, turning on turns the others off.</summary>
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                if (_group != null && (_isOn || (!_group.AnyTogglesOn() && !_group.allowSwitchOff)))
                {
                    _isOn = true;
                    _group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(_isOn);
            }
        }

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                if (_group != null) _group.UnregisterToggle(this);
                _group = value;
                if (_group == null) return;
                _group.RegisterToggle(this);
                if (_isOn) _group.NotifyToggleOn(this);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        List<Toggle> _toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        internal void RegisterToggle(Toggle toggle) { if (!_toggles.Contains(toggle)) _toggles.Add(toggle); }
        internal void UnregisterToggle(Toggle toggle) { _toggles.Remove(toggle); }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in _toggles.ToList())
                if (t != toggle && t != null) t.isOn = false;
        }

        internal bool AnyTogglesOn() { return _toggles.Any(t => t != null && t.isOn); }

        public IEnumerable<Toggle> ActiveToggles() { return _toggles.Where(t => t != null && t.isOn); }
    }

    public class Slider : Selectable, IPointerDownHandler
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        SliderEvent _onValueChanged = new SliderEvent();
        float _minValue, _maxValue = 1f, _value;

        public SliderEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

        public float minValue { get { return _minValue; } set { if (_minValue != value) { _minValue = value; Set(_value); } } }
        public float maxValue { get { return _maxValue; } set { if (_maxValue != value) { _maxValue = value; Set(_value); } } }

        /// <summary>Kept between minValue and maxValue; a change tells onValueChanged.</summary>
        public float value { get { return _value; } set { Set(value); } }

        /// <summary>A press selects the slider and moves its handle under the pointer; nothing is laid out, so the slider spans the screen's width.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            Rewired.HostInput.UseController(Rewired.ControllerType.Mouse);
            if (!IsActive() || !IsInteractable()) return;
            Select();
            value = _minValue + (_maxValue - _minValue) * Mathf.Clamp01(eventData.position.x / Screen.width);
        }

        void Set(float input)
        {
            var v = Mathf.Clamp(input, _minValue, _maxValue);
            if (_value == v) return;
            _value = v;
            onValueChanged.Invoke(v);
        }
    }
}
