/*
 * Shows one cloud save entry as a card. Initialize fills in the localized title and button text,
 * the icon, the save's info and its last modified date and time. It also wires the button so that
 * a click passes the stored metadata to the caller's callback.
 */
using GameState.Persistence.Models;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICloudSyncCard : MonoBehaviour
{
	public delegate void OnButtonClickEvent(SaveGameMetadata saveGameMetaData);

	public TextMeshProUGUI _title;
	public TextMeshProUGUI _buttonTitle;
	public Image _icon;
	public TextMeshProUGUI _sku;
	public GameObject _lineBreakSpacer;
	public TextMeshProUGUI _date;
	public TextMeshProUGUI _time;
	public Button _button;

	private SaveGameMetadata _saveGameMetadata;
	private OnButtonClickEvent _buttonClickEvent;

	public void Initialize(string title, string buttonTitle, SaveGameMetadata saveGameMetadata, Sprite sprite, OnButtonClickEvent buttonClickEvent)
    {
        _title.text = LocalizationManager.Instance.Translate(title);
        _buttonTitle.text = LocalizationManager.Instance.Translate(buttonTitle);

        LocalizationManager.Instance.MaybeSetChineseFontSettings(_title);
        LocalizationManager.Instance.MaybeSetChineseFontSettings(_buttonTitle);

        _saveGameMetadata = saveGameMetadata;
        _buttonClickEvent = buttonClickEvent;
        _icon.sprite = sprite;

        // A listener is added on each Initialize, so initializing the same card twice would call
        // the callback twice per click.
        _button.onClick.AddListener(OnButtonClick);

        _sku.text = _saveGameMetadata.Info;
        // The date uses the current culture's short format, while the time always uses the 24-hour
        // HH:mm format.
        _date.text = _saveGameMetadata.LastModifiedDate.ToShortDateString();

        _time.text = _saveGameMetadata.LastModifiedDate.ToString("HH:mm");
    }

    private void OnButtonClick()
    {
        // With no callback, a click does nothing.
        if (_buttonClickEvent == null)
        {
            return;
        }

        _buttonClickEvent(_saveGameMetadata);
    }
}
