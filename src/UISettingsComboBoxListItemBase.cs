using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// A settings row that steps through its values with its previous and next buttons, wrapping at
/// either end, and shows the current one.
/// </summary>
public class UISettingsComboBoxListItemBase<T> : UISettingsListItem
{
    public Button _previousButton;
    public Button _nextButton;

    public List<T> Values;

    public Action<T> _onChangeAction;

    private int _index;

    private void Awake()
    {
        _previousButton.onClick.AddListener(SelectPreviousValue);
        _nextButton.onClick.AddListener(SelectNextValue);
    }

    /// <summary>
    /// Shows the value without telling _onChangeAction.
    /// </summary>
    public void SetInitialValue(T value)
    {
        _index = Values.IndexOf(value);
        _value.text = value.ToString();
    }

    private void SelectValue(int index)
    {
        UIManager.PlayButtonClick();

        _index = (index + Values.Count) % Values.Count;
        _value.text = Values[_index].ToString();

        if (_onChangeAction != null)
        {
            _onChangeAction(Values[_index]);
        }
    }

    public override void SelectNextValue()
    {
        SelectValue(_index + 1);
    }

    public override void SelectPreviousValue()
    {
        SelectValue(_index - 1);
    }

    public override void ToggleValue()
    {
        SelectNextValue();
    }
}
