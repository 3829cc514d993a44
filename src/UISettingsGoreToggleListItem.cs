/*
 * Shows a boolean setting as two buttons: the first button sets the value to false and the second
 * sets it to true. Every change, including SelectNextValue, SelectPreviousValue and ToggleValue
 * (which all invert it), goes through OnValueChanged. OnValueChanged recolours both buttons and
 * passes the value to the optional callback. Each frame, Update shows the outline on the selected
 * option, but only when the input mode is not mouse.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using System;

public class UISettingsGoreToggleListItem : UISettingsListItem
{
	public Button _option1;
	public Button _option2;
	public Image _option1Background;
	public Image _option2Background;
	public Image _option1Forground;
	public Image _option2Forground;
	public Image _outline1;
	public Image _outline2;
	public Action<bool> _onChangeAction;

	public Color _backgroundEnabledColor;
	public Color _backgroundDisabledColor;
	public Color _forgroundEnabledColor;
	public Color _forgroundDisabledColor;

	private bool _toggleValue;

	private void Awake()
	{
		_option1.onClick.AddListener(OnOption1Click);
		_option2.onClick.AddListener(OnOption2Click);
	}

	private void OnOption1Click()
	{
		UIManager.PlayButtonClick();
		_toggleValue = false;
		OnValueChanged(_toggleValue);
	}

	private void OnOption2Click()
	{
		UIManager.PlayButtonClick();
		_toggleValue = true;
		OnValueChanged(_toggleValue);
	}

	/// <summary>
	/// A true value gives the second button the enabled colours and the first the disabled ones;
	/// false does the reverse. The popup clears _onChangeAction before calling this, so it can show
	/// a stored value without sending it back.
	/// </summary>
	public void OnValueChanged(bool value)
	{
		_toggleValue = value;
		_option1Background.color = value == true ? _backgroundDisabledColor : _backgroundEnabledColor;
		_option2Background.color = value == true ? _backgroundEnabledColor : _backgroundDisabledColor;

		_option1Forground.color = value == true ? _forgroundDisabledColor : _forgroundEnabledColor;
		_option2Forground.color = value == true ? _forgroundEnabledColor : _forgroundDisabledColor;

		if (_onChangeAction != null)
		{
			_onChangeAction(_toggleValue);
		}
	}

	public override void SelectNextValue()
	{
		OnValueChanged(!_toggleValue);
	}

	public override void SelectPreviousValue()
	{
		OnValueChanged(!_toggleValue);
	}

	public override void ToggleValue()
	{
		OnValueChanged(!_toggleValue);
	}

	private void Update()
	{
		if (_outline1 != null)
		{
			// The outline marks the current option for controller or keyboard navigation, so it
			// stays hidden while the mouse is the input mode.
			_outline1.gameObject.SetActive(_toggleValue == false && InputManager._instance.GetInputMode() != InputManager.InputMode.Mouse);
		}
		if (_outline2 != null)
		{
			_outline2.gameObject.SetActive(_toggleValue == true && InputManager._instance.GetInputMode() != InputManager.InputMode.Mouse);
		}
	}
}
