/*
 * Shows a single-button notice that a controller was disconnected. ShowControllerDisconnected
 * activates it and fills in the localized message and the OK labels for both the pointer and
 * controller buttons. The pointer confirm button, wired in Awake, plays the click sound and closes
 * the popup through UIPopup's Hide.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Scripting;

public class UIControllerDisconnectPopup : UIPopup
{
    public TextMeshProUGUI _message;
    public TextMeshProUGUI _confirmText;

    public TextMeshProUGUI _confirmTextController;

    public Button _confirmButton;

    public Button _confirmButtonController;

    public string _controllerDisconnectedMessage;
    public string _okLocId;

    public UITweenTransformInOutSettings _tweenSettings;

    public delegate void OnButtonClickEvent();

    public void Awake()
    {
        _confirmButton.onClick.AddListener(OnConfirmButtonClick);
    }

    /// <summary>
    /// The object is activated directly and both confirm buttons are re-enabled on every call, so
    /// the notice can be shown again after being hidden.
    /// </summary>
    public void ShowControllerDisconnected()
    {
        
        gameObject.SetActive(true);
        _message.text = LocalizationManager.Instance.Translate(_controllerDisconnectedMessage);
        _confirmText.text = _confirmTextController.text = LocalizationManager.Instance.Translate(_okLocId);

        _confirmButton.gameObject.SetActive(true);
        _confirmButtonController.gameObject.SetActive(true);
    }

    void Update() {        
    }

    public void OnConfirmButtonClick()
    {
        UIManager.PlayButtonClick();
        
        OnComplete();
    }

    void OnComplete()
    {
        Hide();
    }
}
