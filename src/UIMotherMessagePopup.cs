/*
 * Runs a queued message popup with an emoting character. Callers queue Message objects, and Update
 * takes them one at a time, triggering a reveal animation whose event fills in the text and
 * buttons and marks the message revealed. Only a revealed message can be dismissed, by button,
 * Cancel/Confirm input or timer. Dismissal sets a response emote, then either reveals the next
 * queued message at once or plays the dismiss animation, whose completion event frees the popup.
 * Between messages the emote falls back to Sleepy after an idle time, and level kill events pick a
 * random emote while nothing is queued.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMotherMessagePopup : UIPopup, ILocalizable
{
    /// <summary>
    /// Each member name is also used as an animator trigger name on _animator_MrsVoorhees, so the
    /// animator's trigger names must match these names exactly.
    /// </summary>
    public enum Emote
    {
        Astonished,
        Crazy,
        Excited,
        Grumpy,
        Happy,
        Scared,
        Sleepy,
        Unimpressed,
        Worried,

        /// <summary>
        /// Special one just for tween
        /// </summary>
        TweenOut,

        Kill_Crazy,
        Kill_Excited,
        Kill_Happy,

        Busy,
    }

    /// <summary>
    /// Ok shows only the confirm button, OkAndCancel shows both buttons, Timer dismisses itself
    /// when _dismissTime runs out, and None shows no buttons.
    /// </summary>
    public enum MessageDismissOptions
    {
        None,
        Ok,
        OkAndCancel,
        Timer
    }
    /// <summary>
    /// Holds one queued message and its callback; the popup changes _dismissTime and _revealed
    /// while the message is current.
    /// </summary>
    public class Message
    {
        public enum DismissState
        {
            ConfirmClicked = 0,
            CancelClicked = 1,
            Timeout = 2,
            Dismissed = 3
        }

        public string _message = null;
        public Emote _messageEmote = Emote.Astonished;

        public MessageDismissOptions _dismissOption = MessageDismissOptions.None;

        /// <summary>
        /// Button 'Okay'
        /// </summary>
        public string _responseOk = null;
        public Emote _responseOkEmote = Emote.Astonished;

        /// <summary>
        /// Button 'No Thanks'
        /// </summary>
        public string _responseCancel = null;
        public Emote _responseCancelEmote = Emote.Astonished;

        /// <summary>
        /// Seconds left before a Timer message dismisses itself; MaybeUpdateCurrentMessage counts
        /// it down in place, so it does not keep its starting value.
        /// </summary>
        public float _dismissTime = -1f;
        public Emote _timeoutEmote = Emote.Astonished;

        public bool _showBackground = false;

        /// <summary>
        /// Set by AnimationEvent_RevealNextMessage; DismissMessage ignores the message until this
        /// is true.
        /// </summary>
        public bool _revealed = false;

        public Message(string message, Emote messageEmote, MessageDismissOptions dismissOption, string responseOk, Emote responseOkEmote, string responseCancel, Emote responseCancelEmote, float dismissTime, Emote timeoutEmote, bool showBackground, OnMessageDismissed onMessageDismissedCallback)
        {
            _message = message;
            _messageEmote = messageEmote;
            _dismissOption = dismissOption;

            _responseOk = responseOk;
            _responseOkEmote = responseOkEmote;

            _responseCancel = responseCancel;
            _responseCancelEmote = responseCancelEmote;

            _dismissTime = dismissTime;
            _timeoutEmote = timeoutEmote;

            _showBackground = showBackground;

            // A null callback is allowed, because OnDismiss checks for an empty event before
            // raising it.
            _onMessageDismissedEvent += onMessageDismissedCallback;
        }

        public delegate void OnMessageDismissed(Message message, DismissState dismissState);
        public event OnMessageDismissed _onMessageDismissedEvent = null;
        public void OnDismiss(DismissState dismissState)
        {
            if (_onMessageDismissedEvent != null)
            {
                _onMessageDismissedEvent(this, dismissState);
            }
        }
    }

    public GameObject _motherMessageRoot = null;
    public GameObject _backgroundParent = null;
    public TextMeshProUGUI _motherMessageText = null;

    public GameObject _motherMessageResponseRoot = null;
    public GameObject _motherMessageResponseText = null;

    public Button _cancelButton = null;
    public Button _cancelButtonController = null;
    public TextMeshProUGUI _cancelButtonText = null;
    public TextMeshProUGUI _cancelButtonTextController = null;

    public Button _confirmButton = null;
    public Button _confirmButtonController = null;
    public TextMeshProUGUI _confirmButtonText = null;
    public TextMeshProUGUI _confirmButtonTextController = null;

    public Animator _animator_Popup = null;
    public Animator _animator_MrsVoorhees = null;
    public string _animState_Idle = "Idle";
    public string _animState_RevealIdle = "Revealed_Idle";
    public string _animState_Dismiss = "DismissMessage";
    public string _animParam_RevealHelpPrompt = "RevealHelpPrompt";
    public string _animParam_DismissHelpPrompt = "DismissHelpPrompt";

    public string _animParam_TriggerTweenIn = null;
    public string _animParam_TriggerTweenOut = null;
    public string _animParam_TriggerSnapOut = null;
    public string _animParam_RevealMessage = null;
    public string _animParam_DismissMessage = null;

    bool _showingMessage = false;

    /// <summary>
    /// FIFO: QueueMessage appends, and messages are taken from index 0.
    /// </summary>
    List<Message> _queuedMessages = new List<Message>();
    Message _currentMessage = null;

    bool _hidden = false;

    /// <summary>
    /// Kill events pick one entry at random, so the list needs at least one entry or the index is
    /// out of range.
    /// </summary>
    public List<Emote> _killEmotes = new List<Emote>();

    /// <summary>
    /// SetEmote copies this into _secondsRemainingBeforeSleep; with the default of 0, any emote
    /// other than Sleepy returns to Sleepy on the next Update.
    /// </summary>
    public float _secondsIdleBeforeSleep = 0f;
    float _secondsRemainingBeforeSleep = 0f;

    public float _secondsBeforeAutoHideHelpPrompt = 5f;
    float _helpRevealTime = 0f;

    Emote _currentEmote = Emote.Sleepy;

    bool _helpPromptRevealed = false;

    public bool _tradeTutorialMessageShown = false;

    /// <summary>
    /// Starts hidden with the message root inactive; MaybeDequeueNextMessage activates the root
    /// when the first message is taken.
    /// </summary>
    public override void Initialize()
    {
        _cancelButton.onClick.AddListener(OnCancelButtonClick);
        _confirmButton.onClick.AddListener(OnConfirmButtonClick);

        _hidden = true;
        _motherMessageRoot.SetActive(false);

        GameState.GameStateBehaviour.Instance.LevelRunner.PlayEvent += LevelRunner_InGameEvent;        
    }

    /// <summary>
    /// Re-runs the reveal step so the text and buttons are translated again in the current
    /// language; as a side effect it also sets the message emote again and restarts the sleep
    /// countdown.
    /// </summary>
    public void DoLocalization()
    {
        if (_currentMessage == null)
            return;

        AnimationEvent_RevealNextMessage();
    }

    public override void OnShow()
    {
        base.OnShow();

        _hidden = false;

        // The tween trigger is set only when the animator's object is active.
        if (_animator_Popup.gameObject.activeSelf)
            _animator_Popup.SetTrigger(_animParam_TriggerTweenIn);
    }

    public override void OnHide()
    {
        // Clearing _showingMessage lets MaybeDequeueNextMessage take a queued message on the next
        // Update while the popup is hidden.
        _showingMessage = false;
        _hidden = true;

        if (_animator_Popup.gameObject.activeSelf)
            _animator_Popup.SetTrigger(_animParam_TriggerTweenOut);
    }

    /// <summary>
    /// Hide with animation but snap to offscreen position
    /// </summary>
    public void SnapHide()
    {
        // Clearing the queue first makes DismissMessage set the dismiss trigger instead of
        // revealing a next message; that trigger is reset right after so the snap-out plays
        // instead.
        _queuedMessages.Clear();
        DismissMessage(Message.DismissState.Dismissed);

        _animator_Popup.ResetTrigger(_animParam_DismissMessage);

        HideHelpPrompt();

        _showingMessage = false;
        _hidden = true;

        if (_animator_Popup.gameObject.activeSelf)
            _animator_Popup.SetTrigger(_animParam_TriggerSnapOut);
    }

    public void ClearQueueAndHide()
    {
        _queuedMessages.Clear();
        // Same order as SnapHide, but the dismiss trigger is left set and the normal Hide path
        // runs.
        DismissMessage(Message.DismissState.Dismissed);

        HideHelpPrompt();

        Hide();
    }

    /// <summary>
    /// Input is ignored while the popup is disabled or while the controller-disconnect or generic
    /// popup is enabled over it.
    /// </summary>
    bool HasFocus()
    {
        if (!IsEnabled())
            return false;

        if (UIManager._instance._controllerDisconnectPopup.IsEnabled())
            return false;

        if (UIManager._instance._genericPopup.IsEnabled())
            return false;

        return true;
    }

    public void OnCancelButtonClick()
    {
        if (!HasFocus())
            return;

        if (_currentMessage == null)
            return;

        // With an OK-only message, the Cancel action acts as confirm, and nothing more.
        if (_currentMessage._dismissOption == MessageDismissOptions.Ok) {
            OnConfirmButtonClick();
            return;
        }

        // For None and Timer messages, Cancel still dismisses with CancelClicked, using
        // _responseCancelEmote, which the overloads set to Astonished.
        UIManager.PlayButtonClick();

        DismissMessage(Message.DismissState.CancelClicked);
    }

    public void OnConfirmButtonClick()
    {
        if (!HasFocus())
            return;

        if (_currentMessage == null)
            return;

        // Confirm does nothing for None and Timer messages.
        if (_currentMessage._dismissOption != MessageDismissOptions.Ok && _currentMessage._dismissOption != MessageDismissOptions.OkAndCancel)
            return;

        UIManager.PlayButtonClick();

        DismissMessage(Message.DismissState.ConfirmClicked);
    }

    public void ShowHelpPrompt()
    {
        // Repeated calls while the prompt is up do not restart its auto-hide timer.
        if (_helpPromptRevealed)
            return;

        _helpPromptRevealed = true;
        _helpRevealTime = Time.realtimeSinceStartup;

        // Resetting the opposite trigger keeps a pending dismiss from closing the prompt as soon
        // as it opens.
        _animator_Popup.ResetTrigger(_animParam_DismissHelpPrompt);
        _animator_Popup.SetTrigger(_animParam_RevealHelpPrompt);
    }

    void HideHelpPrompt()
    {
        _helpPromptRevealed = false;
        _animator_Popup.ResetTrigger(_animParam_RevealHelpPrompt);
        _animator_Popup.SetTrigger(_animParam_DismissHelpPrompt);
    }

    /// <summary>
    /// Uses real time, so pausing or time scaling does not delay it; with the default of 5, a
    /// prompt revealed at 100.0 s hides on the first Update at or after 105.0 s.
    /// </summary>
    void MaybeAutoHideHelpPrompt()
    {
        if (!_helpPromptRevealed)
            return;

        float timeSinceHelpRevealed = Time.realtimeSinceStartup - _helpRevealTime;
        if (timeSinceHelpRevealed < _secondsBeforeAutoHideHelpPrompt)
            return;

        HideHelpPrompt();
    }

    /// <summary>
    /// Appends only; Update takes the message later, once no message is showing.
    /// </summary>
    void QueueMessage(Message message)
    {
        if (_hidden)
            Show();

        _queuedMessages.Add(message);
    }

    /// <summary>
    /// OkAndCancel message: both buttons, no timer.
    /// </summary>
    public void QueueMessage(string message, Emote messageEmote, string responseOk, Emote responseOkEmote, string responseCancel, Emote responseCancelEmote, bool showBackground, Message.OnMessageDismissed onMessageDismissedCallback)
    {
        QueueMessage(new Message(message, messageEmote, MessageDismissOptions.OkAndCancel, responseOk, responseOkEmote, responseCancel, responseCancelEmote,  -1f, Emote.Astonished, showBackground, onMessageDismissedCallback));
    }

    /// <summary>
    /// Ok-only message: the cancel text and emote are filled with empty and Astonished values.
    /// </summary>
    public void QueueMessage(string message, Emote messageEmote, string responseOk, Emote responseOkEmote,  bool showBackground, Message.OnMessageDismissed onMessageDismissedCallback)
    {
        QueueMessage(new Message(message, messageEmote, MessageDismissOptions.Ok, responseOk, responseOkEmote, string.Empty, Emote.Astonished,  -1f, Emote.Astonished, showBackground, onMessageDismissedCallback));
    }

    /// <summary>
    /// Dismiss message on timeout
    /// </summary>
    /// <param name="message"></param>
    /// <param name="messageEmote"></param>
    /// <param name="dismissTime"></param>
    public void QueueMessage(string message, Emote messageEmote, float dismissTime, Emote timeoutEmote, bool showBackground, Message.OnMessageDismissed onMessageDismissedCallback)
    {
        QueueMessage(new Message(message, messageEmote, MessageDismissOptions.Timer, string.Empty, Emote.Astonished, string.Empty, Emote.Astonished, dismissTime, timeoutEmote, showBackground, onMessageDismissedCallback));
    }

    /// <summary>
    /// None message: no buttons and no timer, so only DismissMessage, SnapHide or ClearQueueAndHide
    /// ends it.
    /// </summary>
    public void QueueMessage(string message, Emote messageEmote, bool showBackground, Message.OnMessageDismissed onMessageDismissedCallback)
    {
        QueueMessage(new Message(message, messageEmote, MessageDismissOptions.None, string.Empty, Emote.Astonished, string.Empty, Emote.Astonished, -1f, Emote.Astonished, showBackground, onMessageDismissedCallback));
    }

    /// <summary>
    /// These state checks read animator layer 0 only.
    /// </summary>
    bool IsInIdleState()
    {
        return _animator_Popup.GetCurrentAnimatorStateInfo(0).IsName(_animState_Idle) && !_animator_Popup.IsInTransition(0);
    }

    bool IsInDismissState()
    {
        return _animator_Popup.GetCurrentAnimatorStateInfo(0).IsName(_animState_Dismiss);
    }

    bool IsInRevealIdleState()
    {
        return !_animator_Popup.IsInTransition(0) && _animator_Popup.GetCurrentAnimatorStateInfo(0).IsName(_animState_RevealIdle);
    }

    void Update()
    {
        // Order matters: a message that times out this frame can already hand over to the next
        // queued one before the dequeue check runs.
        MaybeUpdateCurrentMessage();
        MaybeDequeueNextMessage();
        MaybeGoToSleep();

        MaybeAutoHideHelpPrompt();

        // Cancel is checked before Confirm; if both fire in one frame and Cancel moves on to a new
        // message, Confirm is ignored because the new message is not revealed yet.
        if (InputManager._instance.GetActionDown(InputManager.Action.Cancel))
            OnCancelButtonClick();
        if (InputManager._instance.GetActionDown(InputManager.Action.Confirm))
            OnConfirmButtonClick();
    }

    void MaybeUpdateCurrentMessage()
    {
        if (_currentMessage == null)
            return;

        if (_currentMessage._dismissOption == MessageDismissOptions.Timer)
        {
            // The countdown runs from the moment the message is taken, before it is revealed; e.g.
            // with dismissTime 3 and a 4-second reveal, DismissMessage ignores the timeout until
            // the reveal, then dismisses on the next frame.
            _currentMessage._dismissTime -= Time.unscaledDeltaTime;
            if (_currentMessage._dismissTime <= 0f)
            {
                // Dismissed as a click would be: the timeout emote, then the next message or the
                // dismiss animation.
                DismissMessage(Message.DismissState.Timeout);
            }
        }
    }

    void MaybeDequeueNextMessage()
    {
        // _showingMessage stays true through the dismiss animation, so the next message waits
        // until AnimationEvent_DismissMessageComplete.
        if (IsShowingMessage())
            return;

        if (_queuedMessages.Count <= 0)
            return;

        HideHelpPrompt();

        _currentMessage = _queuedMessages[0];
        _queuedMessages.RemoveAt(0);

        // Only the trigger is set here; the text, buttons and emote are filled in later by
        // AnimationEvent_RevealNextMessage.
        _animator_Popup.SetTrigger(_animParam_RevealMessage);
        _motherMessageRoot.SetActive(true);
        _showingMessage = true;
    }

    /// <summary>
    /// Counts down in unscaled time only while the emote is not Sleepy; any SetEmote restarts it,
    /// e.g. with 10 idle seconds the character turns Sleepy 10 s after the last emote change.
    /// </summary>
    void MaybeGoToSleep()
    {
        if (_currentEmote == Emote.Sleepy)
            return;

        _secondsRemainingBeforeSleep -= Time.unscaledDeltaTime;
        if (_secondsRemainingBeforeSleep > 0f)
            return;

        SetEmote(Emote.Sleepy);
    }

    /// <summary>
    /// Does nothing if no message is current, e.g. after SnapHide has cleared it.
    /// </summary>
    public void AnimationEvent_RevealNextMessage()
    {
        if (_currentMessage == null)
            return;        

        _currentMessage._revealed = true;

        _motherMessageText.text = LocalizationManager.Instance.Translate(_currentMessage._message);

        {
            string localizedText = LocalizationManager.Instance.Translate(_currentMessage._responseOk);

            _confirmButtonText.text = localizedText;
            _confirmButtonTextController.text = localizedText;

            localizedText = LocalizationManager.Instance.Translate(_currentMessage._responseCancel);

            _cancelButtonText.text = localizedText;
            _cancelButtonTextController.text = localizedText;
        }

        {
            // Cancel buttons appear only for OkAndCancel; the mouse and controller versions of
            // each button are always switched together.
            bool show = _currentMessage._dismissOption == MessageDismissOptions.OkAndCancel;
            _cancelButton.gameObject.SetActive(show);
            _cancelButtonController.gameObject.SetActive(show);
        }
        {
            bool show = _currentMessage._dismissOption == MessageDismissOptions.Ok || _currentMessage._dismissOption == MessageDismissOptions.OkAndCancel;
            _confirmButton.gameObject.SetActive(show);
            _confirmButtonController.gameObject.SetActive(show);
        }
        
        _motherMessageResponseRoot.SetActive(_currentMessage._dismissOption == MessageDismissOptions.Ok || _currentMessage._dismissOption == MessageDismissOptions.OkAndCancel);

        SetEmote(_currentMessage._messageEmote);

        _backgroundParent.SetActive(_currentMessage._showBackground);
    }

    /// <summary>
    /// Frees the popup so that MaybeDequeueNextMessage can take the next queued message.
    /// </summary>
    public void AnimationEvent_DismissMessageComplete()
    {
        _showingMessage = false;
        _backgroundParent.SetActive(false);
    }

    public void SetEmote(Emote emote)
    {
        // Every trigger named after an Emote member is cleared first, so an earlier emote left
        // pending cannot fire after this one.
        foreach (string trigger in System.Enum.GetNames(typeof(Emote)))
        {
            _animator_MrsVoorhees.ResetTrigger(trigger);
        }

        _secondsRemainingBeforeSleep = _secondsIdleBeforeSleep;

        _animator_MrsVoorhees.SetTrigger(emote.ToString());
        _currentEmote = emote;
    }

    public bool IsShowingMessage()
    {
        return _showingMessage;
    }

    /// <summary>
    /// A current message counts as queued, so this stays true until that message is dismissed.
    /// </summary>
    public bool IsMessageQueued()
    {
        return _currentMessage != null || _queuedMessages.Count > 0;
    }

    public bool IsInRevealedState()
    {
        return IsInRevealIdleState();
    }

    public void DismissMessage(Message.DismissState dismissState)
    {
        if (_currentMessage == null)
            return;

        // Clicks, input and timeouts before the reveal event are ignored, and the message stays
        // current.
        if(_currentMessage._revealed == false)
            return;

        // Dismissed sets no emote; the other states use the message's matching response emote.
        switch(dismissState)
        {
            case Message.DismissState.CancelClicked:
                SetEmote(_currentMessage._responseCancelEmote);
                break;
            case Message.DismissState.ConfirmClicked:
                SetEmote(_currentMessage._responseOkEmote);
                break;
            case Message.DismissState.Timeout:
                SetEmote(_currentMessage._timeoutEmote);
                break;
        }

        // The current message is cleared before the callback runs, so the callback sees
        // IsMessageQueued without it and can queue a new message.
        Message message = _currentMessage;
        _currentMessage = null;

        // With more messages waiting, the next one is revealed straight away and the dismiss
        // animation is skipped.
        if (_queuedMessages.Count > 0)
        {
            // Dequeue next message!
            _showingMessage = false;
            MaybeDequeueNextMessage();
        }
        else
        {
            _animator_Popup.SetTrigger(_animParam_DismissMessage);
        }

        // The callback runs last, after the popup state is settled.
        message.OnDismiss(dismissState);
    }

    public void ShowTradeTutorialMessage()
    {
        // Queued at most once per instance, guarded by _tradeTutorialMessageShown.
        if (_tradeTutorialMessageShown)
            return;
        
        _tradeTutorialMessageShown = true;
        QueueMessage("Trade in 3 of your old weapons for a new rarer one!!", Emote.Excited, "Cool!", Emote.Sleepy, true, null);
    }

    public void ShowBloodLustTutorial()
    {
        // Activating the object lets Update run, so the queued message is taken.
        gameObject.SetActive(true);

        QueueMessage("BloodLust Is a thing", Emote.Astonished, "That's cool...", Emote.Grumpy, false, null);
    }

    private void LevelRunner_InGameEvent(object sender, GameState.Levels.Events.PlayEventArgs e)
    {
        switch (e.Type)
        {
            case GameState.Levels.Events.PlayEventType.Kill:
            {
                // Kill emotes never override a current or pending message's emote.
                if (IsMessageQueued())
                    return;

                // Random.Range with ints excludes the upper bound, so for 3 entries the index is
                // 0, 1 or 2.
                Emote emote = _killEmotes[Random.Range(0, _killEmotes.Count)];

                SetEmote(emote);
            }
            break;
        }
    }

}
