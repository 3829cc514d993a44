/*
 * Settings row backed by a slider. Each value change updates the value label and an optional
 * change callback. Next and previous steps move the slider by a tenth of its range and also fire
 * the handler's release callback.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;

public class UISettingsSliderListItem : UISettingsListItem
{
    public Slider _slider;

    public Action<float> _onChangeAction;

    public UISettingsSliderEventHandler _sliderEventHandler;

    private void OnEnable()
    {
        // The listener is added here and removed in OnDisable, so it exists only while the row is
        // enabled.
        _slider.onValueChanged.AddListener(OnValueChanged);
    }

    private void OnDisable()
    {
        _slider.onValueChanged.RemoveListener(OnValueChanged);
    }

    public void OnValueChanged(float value)
    {
        _value.text = value.ToString();

        if (_onChangeAction != null)
        {
            _onChangeAction(value);
        }
    }

    public override void SelectNextValue()
    {
        // For example, with min 0 and max 1 the step is 0.1. Unity's Slider clamps the value it
        // stores to its range.
        float step = (_slider.maxValue - _slider.minValue) / 10.0f;

        float newValue = (_slider.value + step);

        _slider.value = newValue;

        OnValueChanged(_slider.value);

        // Reports the stepped value as a finished change, the same way a drag release does.
        _sliderEventHandler._onPointerUpAction(_slider.value);
    }

    public override void SelectPreviousValue()
    {
        float step = (_slider.maxValue - _slider.minValue) / 10.0f;

        float newValue = (_slider.value - step);

        _slider.value = newValue;

        OnValueChanged(_slider.value);

        _sliderEventHandler._onPointerUpAction(_slider.value);
    }

    public override void ToggleValue()
    {
        // Toggling has no meaning for a slider, so it steps forward.
        SelectNextValue();
    }
}
