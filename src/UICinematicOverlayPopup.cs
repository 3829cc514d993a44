/*
 * Overlay shown over cinematics with subtitles, cutscene intro text and a skip control. Show(bool)
 * records the time it was called, shows the skip control only when the cinematic is skippable, and
 * shows subtitles as the settings say. Update ignores Confirm until _secondsBeforeSkippable real
 * seconds have passed. Both the skip button and Confirm end in CinematicManager.SkipCinematic, and
 * Confirm is ignored while the controller disconnect popup is open.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICinematicOverlayPopup : UIPopup
{
    public GameObject _subtitleRoot;
    public TextMeshProUGUI _subtitleText;
    public GameObject _cutsceneIntroRoot;
    public TextMeshProUGUI _cutsceneIntroText;
    public GameObject _skipEnabled;
    public Button _skipCinematicButton;
    private Vector3 _initialCutsceneIntroTextLocalPosition;

    /// <summary>
    /// Measured in real time, so a timeScale of zero does not stretch the delay.
    /// </summary>
    public float _secondsBeforeSkippable = 1.5f;
    private float _timeShowCalled = 0.0f;

    public override void Initialize()
    {
        _skipCinematicButton.onClick.AddListener(OnSkipCinematicButtonPress);

        // The starting position is stored so that SetCutsceneIntroText offsets are measured from
        // it and do not add up.
        _initialCutsceneIntroTextLocalPosition = _cutsceneIntroText.transform.localPosition;
    }

    public void Show(bool skippable)
    {
        Show();

        _timeShowCalled = Time.realtimeSinceStartup;

        _skipEnabled.SetActive(skippable);
        // Subtitle visibility is read only here, so a settings change takes effect at the next
        // Show.
        _subtitleRoot.SetActive(GameState.GameStateBehaviour.Instance.Settings.SubtitlesOn.Value);
    }

    private bool HasFocus()
    {
        if (UIManager._instance._controllerDisconnectPopup.IsEnabled())
        {
            return false;
        }

        return true;
    }

    private void Update()
    {
        // Before Show is first called, the timer counts from startup. A cinematic shown as not
        // skippable takes no Confirm.
        if (!_skipEnabled.activeSelf || (Time.realtimeSinceStartup - _timeShowCalled) < _secondsBeforeSkippable)
        {
            return;
        }

        if (InputManager._instance.GetActionDown(InputManager.Action.Confirm))
        {
            OnConfirm();
        }
    }

    private void OnConfirm()
    {
        if (!HasFocus())
        {
            return;
        }

        OnSkipCinematicButtonPress();
    }

    public void SetSubtitleText(string textLocId1, string textLocId2)
    {
        _subtitleText.text = LocalizationManager.Instance.Translate(textLocId1) + "\n" + LocalizationManager.Instance.Translate(textLocId2);
    }

    public void SetCutsceneIntroText(string textLocId1, string textLocId2, float yOffset = 0.0f)
    {
        // Example: a yOffset of 20 places the text 20 units above the stored position every time;
        // it does not add 20 per call.
        _cutsceneIntroText.gameObject.transform.localPosition = _initialCutsceneIntroTextLocalPosition + new Vector3(0, yOffset, 0);
        // Rich text size tags show the first line at size 60 and the second at size 92.
        _cutsceneIntroText.text = "<size=60>" + LocalizationManager.Instance.Translate(textLocId1) + "\n" + "<size=92>" + LocalizationManager.Instance.Translate(textLocId2);
    }

    private void OnSkipCinematicButtonPress()
    {
        CinematicManager._instance.SkipCinematic();
    }
}
