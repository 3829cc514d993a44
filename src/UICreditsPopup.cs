/*
 * A credits popup that closes itself in one of two ways: when layer 0 of its animator reaches the
 * complete state, or after a tap or Confirm press sets the fade-out trigger and layer 1 reaches
 * the fade-out-complete state. Input is ignored while the controller-disconnect popup or the
 * generic popup is open. _fadeoutTriggered is reset on each OnEnable, so the fade can start only
 * once per showing.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Scripting;

public class UICreditsPopup : UIPopup
{
    public delegate void OnCreditsFadeoutTriggeredEvent();
    public event OnCreditsFadeoutTriggeredEvent _onCreditsFadeoutTriggeredEvent;

    public Animator _animator;
    public string _animState_Complete = "Complete";
    public string _animState_FadeoutComplete = "FadeOut_Complete";
    public string _animParam_Fadeout = "FadeOut";

    private bool _fadeoutTriggered;
    
    protected override void OnEnable() {
        base.OnEnable();
        _fadeoutTriggered = false;
    }

    protected void Update() {
        MaybeFadeOut();
    }

    /// <summary>
    /// The animator state checks run in LateUpdate, after the animator has advanced for this frame.
    /// </summary>
    protected void LateUpdate() {
        MaybeHandleCreditsComplete();
        MaybeHandleFadeOutComplete();
    }

    void MaybeHandleCreditsComplete() {
        if (!_animator.GetCurrentAnimatorStateInfo(0).IsName(_animState_Complete))
            return;

        Hide();
    }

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

    void MaybeFadeOut() {
        if (_fadeoutTriggered)
            return;

        if (!HasFocus())
            return;

        if (!UIManager._instance.GetNextTouchDown() && 
            !InputManager._instance.GetActionDown(InputManager.Action.Confirm))
            return;

        _fadeoutTriggered = true;
        _animator.SetTrigger(_animParam_Fadeout);
    }

    void MaybeHandleFadeOutComplete() {
        if (!_fadeoutTriggered)
            return;

        // The fade-out finish is read from animator layer 1, while the natural end of the credits
        // is read from layer 0.
        if (!_animator.GetCurrentAnimatorStateInfo(1).IsName(_animState_FadeoutComplete))
            return;

        Hide();
    }

    /// <summary>
    /// This raises _onCreditsFadeoutTriggeredEvent. The null check skips the call when no listener
    /// is subscribed.
    /// </summary>
    public void OnCreditsFadeoutTriggered() {
        if (_onCreditsFadeoutTriggeredEvent != null) // Fade out begin
            _onCreditsFadeoutTriggeredEvent();
    }
}
