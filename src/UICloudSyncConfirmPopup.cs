/*
 * Shows a two-choice confirmation dialog whose message and button labels are localization keys,
 * and runs whichever callback the caller handed to ShowGeneric. Pointer clicks reach the handlers
 * through listeners added in Awake, while the Cancel and Confirm input actions are polled in
 * Update and sent to the same click handlers, but only while the popup is active in the hierarchy.
 * A stored callback is cleared once it has run, and either choice then deactivates the popup.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Scripting;

public class UICloudSyncConfirmPopup : MonoBehaviour
{
    public TextMeshProUGUI _message;
    public TextMeshProUGUI _cancelText;
    public TextMeshProUGUI _confirmText;

    public TextMeshProUGUI _cancelTextController;
    public TextMeshProUGUI _confirmTextController;

    public Button _cancelButton;
    public Button _confirmButton;

    public Button _cancelButtonController;
    public Button _confirmButtonController;

    /// <summary>
    /// Both choices use this signature. ShowGeneric assigns the events with = rather than +=, so
    /// each showing replaces any earlier subscriber.
    /// </summary>
    public delegate void OnButtonClickEvent();
    public event OnButtonClickEvent _onCancelButtonClickEvent;
    public event OnButtonClickEvent _onConfirmButtonClickEvent;

    public void Awake()
    {
        _cancelButton.onClick.AddListener(OnCancelButtonClick);
        _confirmButton.onClick.AddListener(OnConfirmButtonClick);
    }

    void Update() {
        if (InputManager._instance.GetActionDown(InputManager.Action.Cancel))
            OnCancel();

        if (InputManager._instance.GetActionDown(InputManager.Action.Confirm))
            OnConfirm();
    }

    /// <summary>
    /// The pointer label and the controller label of each pair get the same translated text. A null
    /// cancelLocId hides both cancel buttons, which turns the popup into a single-choice notice.
    /// Both confirm buttons are re-shown every time.
    /// </summary>
    void SetButtonText(string confirmLocId, string cancelLocId)
    {
        _confirmText.text = _confirmTextController.text = LocalizationManager.Instance.Translate(confirmLocId);
        _cancelText.text = _cancelTextController.text = LocalizationManager.Instance.Translate(cancelLocId);

        _cancelButton.gameObject.SetActive(cancelLocId != null);
        _cancelButtonController.gameObject.SetActive(cancelLocId != null);

        _confirmButton.gameObject.SetActive(true);
        _confirmButtonController.gameObject.SetActive(true);
    }

    public void ShowGeneric(string messageLocId, string okLocId, string cancelLocId, OnButtonClickEvent okCallback, OnButtonClickEvent cancelCallback)
    {
        gameObject.SetActive(true);

        // Plain assignment means that if ShowGeneric is called again before a choice is made, the
        // first caller's callbacks are dropped.
        _onCancelButtonClickEvent = cancelCallback;
        _onConfirmButtonClickEvent = okCallback;

        _message.text = LocalizationManager.Instance.Translate(messageLocId);
        SetButtonText(okLocId, cancelLocId);
    }

    public void OnCancelButtonClick()
    {
        UIManager.PlayButtonClick();
        
        // The handler is consumed: it runs at most once for the callbacks set by one ShowGeneric
        // call.
        if (_onCancelButtonClickEvent != null)
        {
            _onCancelButtonClickEvent();
            _onCancelButtonClickEvent = null;
        }

        OnComplete();
    }

    public void OnConfirmButtonClick()
    {
        UIManager.PlayButtonClick();

        if (_onConfirmButtonClickEvent != null)
        {
            _onConfirmButtonClickEvent();
            _onConfirmButtonClickEvent = null;
        }

        OnComplete();
    }

    void OnComplete()
    {
        gameObject.SetActive(false);
    }


    /// <summary>
    /// This uses activeInHierarchy, so the popup also counts as unfocused when one of its parents
    /// is inactive.
    /// </summary>
    bool HasFocus()
    {
        return this.gameObject.activeInHierarchy;
    }

    void OnCancel()
    {
        if (!HasFocus())
            return;

        OnCancelButtonClick();
    }

    void OnConfirm()
    {
        if (!HasFocus())
            return;

        OnConfirmButtonClick();
    }
}
