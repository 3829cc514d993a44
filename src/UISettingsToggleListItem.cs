/*
 * Settings row backed by a toggle. A button click and every list action flip the toggle. Through
 * the listener added in Awake, the toggle's change event plays a click, shows or hides the linked
 * object, and calls an optional callback.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UISettingsToggleListItem : UISettingsListItem
{
    public Toggle _toggle;
    public GameObject _toggledItem;
    public Button _button;

    public Action<bool> _onChangeAction;

    private void Awake()
    {
        // Listeners are added once in Awake, so they remain while the row is disabled.
        _button.onClick.AddListener(OnButtonClick);
        _toggle.onValueChanged.AddListener(OnValueChanged);
    }

    private void OnEnable()
    {
        // Brings the linked object in line with any toggle state set while the row was disabled.
        _toggledItem.SetActive(_toggle.isOn);
    }

    private void OnButtonClick()
    {
        // Setting isOn raises the toggle's change event, which runs OnValueChanged.
        _toggle.isOn = !_toggle.isOn;
    }

    public void OnValueChanged(bool value)
    {
        UIManager.PlayButtonClick();

        // Reads isOn rather than the event argument.
        _toggledItem.SetActive(_toggle.isOn);
        
        if (_onChangeAction != null)
        {
            _onChangeAction(value);
        }
    }

    public override void SelectNextValue()
    {
        OnButtonClick();
    }

    public override void SelectPreviousValue()
    {
        OnButtonClick();
    }

    public override void ToggleValue()
    {
        OnButtonClick();
    }

    public override bool Interactable
    {
        get
        {
            return base.Interactable;
        }
        set
        {
            // The base setter recolours the title, and the toggle's own controls follow the same
            // flag.
            base.Interactable = value;

            _button.interactable = value;
            _toggle.interactable = value;
        }
    }
}
