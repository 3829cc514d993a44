/*
 * Puts the translated locked message into the title with the body count token replaced by the
 * required count; it does nothing if the translation or the title is missing.
 */
using System;
using UnityEngine;
using TMPro;

public class UILockedEpisodePanel : MonoBehaviour, ILocalizable
{
	public TextMeshProUGUI _title;
	public string _lockedMessageLocId;
	public int _bodyCountRequired;

	public void Awake()
	{
	}

	public void DoLocalization()
	{
		var lockedMessage = LocalizationManager.Instance.Translate(_lockedMessageLocId);

		if (lockedMessage == null)
			return;

		if (_title == null)
			return;

		_title.text = lockedMessage.Replace(UIManager._bodyCountToken, _bodyCountRequired.ToString());
	}
}
