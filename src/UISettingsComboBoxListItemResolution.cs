using UnityEngine;

/// <summary>
/// The screen resolution row: it steps through resolutions.
/// </summary>
public class UISettingsComboBoxListItemResolution : UISettingsComboBoxListItemBase<Resolution>
{
}
