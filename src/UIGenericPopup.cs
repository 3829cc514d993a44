/*
 * Runs one reusable modal popup with a message and a confirm button, plus a cancel button that is
 * shown only when a cancel label is given. Each Show method activates the object, sets up to two
 * one-shot callbacks, translates the message and hands the labels to SetButtonText. Button clicks
 * and the Cancel and Confirm input actions polled in Update all lead to the same two handlers.
 * Confirm runs its callback and hides at once. Cancel runs its callback, drops any pending confirm
 * callback and tweens out before hiding. Both handlers clear the callback they ran, so a callback
 * fires at most once per showing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GameState;

public class UIGenericPopup : UIPopup
{
    public TMPro.TextMeshProUGUI _title;
    public TMPro.TextMeshProUGUI _message;

    public TMPro.TextMeshProUGUI _cancelText;
    public TMPro.TextMeshProUGUI _confirmText;
    public TMPro.TextMeshProUGUI _cancelTextController;
    public TMPro.TextMeshProUGUI _confirmTextController;

    public Button _cancelButton;
    public Button _confirmButton;
    public Button _cancelButtonController;
    public Button _confirmButtonController;

    public string _resetProgressMessage;
    public string _inAppPurchaseDisabledMessage;
    public string _purchasesRestoredMessage;
    public string _purchasesRestoreFailedMessage;
    public string _goreSelectPGConfirmationMessage;
    public string _cloudSyncTimedOut;

    public string _cancelLocId;
    public string _confirmLocId;
    public string _okLocId;

    public UITweenTransformInOutSettings _tweenSettings;

    private AudioClip _cancelClickSound;
    private AudioClip _confirmClickSound;

    public delegate void OnButtonClickEvent();

    /// <summary>
    /// Only this class can assign these events, so each Show method replaces all earlier
    /// subscribers instead of adding to them.
    /// </summary>
    public event OnButtonClickEvent _onCancelButtonClickEvent;
    public event OnButtonClickEvent _onConfirmButtonClickEvent;

    /// <summary>
    /// Only the touch buttons get listeners here; nothing in this class wires the controller
    /// buttons to a handler.
    /// </summary>
    public void Awake()
    {
        _cancelButton.onClick.AddListener(OnCancelButtonClick);
        _confirmButton.onClick.AddListener(OnConfirmButtonClick);
    }

    /// <summary>
    /// Cancel is checked first. If both actions go down in the same frame, the cancel path clears
    /// the confirm callback, so the confirm path that follows only plays its sound and hides.
    /// </summary>
    private void Update()
    {
        if (InputManager._instance.GetActionDown(InputManager.Action.Cancel))
            OnCancel();
        if (InputManager._instance.GetActionDown(InputManager.Action.Confirm))
            OnConfirm();
    }

    private void SetButtonText(string confirmLocId, string cancelLocId)
    {
        // Both click sounds go back to the shared button click on every showing, which undoes any
        // override left from an earlier popup.
        _confirmClickSound = _cancelClickSound = UIManager._instance._buttonClick;

        // The touch and controller labels share one translated string, so the two button sets
        // always read the same.
        _cancelText.text = _cancelTextController.text = LocalizationManager.Instance.Translate(cancelLocId);
        _confirmText.text = _confirmTextController.text = LocalizationManager.Instance.Translate(confirmLocId);

        // A null cancel label hides both cancel buttons and leaves a single confirm or OK button.
        _cancelButton.gameObject.SetActive(cancelLocId != null);
        _cancelButtonController.gameObject.SetActive(cancelLocId != null);
        _confirmButton.gameObject.SetActive(true);
        _confirmButtonController.gameObject.SetActive(true);
    }

    public void ShowResetProgressConfirmation()
    {
        gameObject.SetActive(true);

        // Assigning null here, rather than leaving the field as it was, keeps a callback from an
        // earlier popup from firing on this one.
        _onCancelButtonClickEvent = null;
        _onConfirmButtonClickEvent = OnResetProgressConfirmed;

        _message.text = LocalizationManager.Instance.Translate(_resetProgressMessage);
        SetButtonText(_confirmLocId, _cancelLocId);
    }

    private void OnResetProgressConfirmed()
    {
        GameStateBehaviour.Instance.ResetProgress();
    }

    public void ShowInAppPurchasingInactive()
    {
        gameObject.SetActive(true);

        _onCancelButtonClickEvent = null;
        _onConfirmButtonClickEvent = null;

        _message.text = LocalizationManager.Instance.Translate(_inAppPurchaseDisabledMessage);
        SetButtonText(_okLocId, null);
    }

    public void ShowPurchasesRestored(bool success)
    {
        gameObject.SetActive(true);

        _onCancelButtonClickEvent = null;
        _onConfirmButtonClickEvent = null;

        _message.text = LocalizationManager.Instance.Translate(success ? _purchasesRestoredMessage : _purchasesRestoreFailedMessage);
        SetButtonText(_okLocId, null);
    }

    public void ShowGoreSelectPGConfirmation(AudioClip cancelSound)
    {
        gameObject.SetActive(true);

        _message.text = LocalizationManager.Instance.Translate(_goreSelectPGConfirmationMessage);
        // The confirm and cancel callbacks are left as they were, so whatever the last popup
        // assigned still fires here.
        SetButtonText(_confirmLocId, _cancelLocId);

        // This must come after SetButtonText, which resets both sounds. Confirming then plays the
        // clip passed in.
        _confirmClickSound = cancelSound;
    }

    public void ShowGeneric(string messageLocId, string okLocId, string cancelLocId, OnButtonClickEvent okCallback, OnButtonClickEvent cancelCallback)
    {
        gameObject.SetActive(true);

        _onCancelButtonClickEvent = cancelCallback;
        _onConfirmButtonClickEvent = okCallback;

        _message.text = LocalizationManager.Instance.Translate(messageLocId);
        SetButtonText(okLocId, cancelLocId);
    }

    public void ShowCloudSyncTimedout()
    {
        // The popup shows only an OK button, and no callback runs when it is pressed.
        ShowGeneric(_cloudSyncTimedOut, _okLocId, null, null, null);
    }

    public void OnCancelButtonClick()
    {
        // The popup ignores clicks while the controller-disconnect popup is enabled.
        if (!HasFocus())
            return;

        AudioManagerBehaviour.Instance.PlayUiSound(_cancelClickSound);

        if (_onCancelButtonClickEvent != null)
        {
            _onCancelButtonClickEvent();
            // The field is cleared after the call, so a callback that opens a new popup with its
            // own cancel callback loses that callback here.
            _onCancelButtonClickEvent = null;
        }
        // A cancelled question can no longer be confirmed, not even during the tween-out.
        _onConfirmButtonClickEvent = null;

        TweenOut();
    }

    public void OnConfirmButtonClick()
    {
        AudioManagerBehaviour.Instance.PlayUiSound(_confirmClickSound);

        if (_onConfirmButtonClickEvent != null)
        {
            _onConfirmButtonClickEvent();
            _onConfirmButtonClickEvent = null;
        }

        // Confirming hides the popup at once, without the tween-out that cancelling uses.
        OnComplete();
    }

    private void TweenIn()
    {
        _tweenSettings.TweenIn(OnTweenInComplete);
    }

    private void TweenOut()
    {
        _tweenSettings.TweenOut(OnTweenOutComplete);
    }

    private void OnTweenInComplete(Transform tweenTarget)
    {

    }

    private void OnTweenOutComplete(Transform tweenTarget)
    {
        // The cancel path ends here, after the tween-out finishes.
        OnComplete();
    }

    private void OnComplete()
    {
        Hide();
    }

    private bool HasFocus()
    {
        // This is the only condition that takes focus away from the popup.
        if (UIManager._instance._controllerDisconnectPopup.IsEnabled())
            return false;

        return true;
    }

    private void OnCancel()
    {
        if (!HasFocus())
            return;

        OnCancelButtonClick();
    }

    private void OnConfirm()
    {
        if (!HasFocus())
            return;

        OnConfirmButtonClick();
    }
}
