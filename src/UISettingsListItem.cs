/*
 * Base for one row of a settings list: title and value labels, an interactable flag that recolours
 * the title, and abstract next, previous and toggle actions that each row type implements.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class UISettingsListItem : MonoBehaviour
{
    private bool _interactable = true;

    public TextMeshProUGUI _title;
    public TextMeshProUGUI _value;

    public Color _enabledColor;

    public Color _disabledColor;

    public virtual bool Interactable
    {
        get
        {
            return _interactable;
        }
        set
        {
            // Subclass overrides call this setter first, then update their own controls.
            _title.color = value ? _enabledColor : _disabledColor;
            _interactable = value;
        }
    }

    public abstract void SelectNextValue();

    public abstract void SelectPreviousValue();

    public abstract void ToggleValue();
}
