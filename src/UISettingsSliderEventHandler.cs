/*
 * Passes a slider's value to an optional callback when the pointer is released, so a drag is
 * reported once, at its end.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class UISettingsSliderEventHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public UnityEngine.UI.Slider _slider;

    public Action<float> _onPointerUpAction;

    public void OnPointerDown(PointerEventData eventData)
    {

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // The callback is optional here.
        if (_onPointerUpAction != null)
        {
            _onPointerUpAction(_slider.value);
        }
    }
}
