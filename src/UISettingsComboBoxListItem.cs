/// <summary>
/// A settings row that steps through text values.
/// </summary>
public class UISettingsComboBoxListItem : UISettingsComboBoxListItemBase<string>
{
}
