using GameState;
using GameState.UIModels;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks once whether to play with gore. Choosing gore answers at once; choosing without gore asks
/// for confirmation first. The answer becomes the gore setting, the question is marked as seen,
/// the popup hides and the caller's callback gets the choice.
/// </summary>
public class UIRatingSelectPopup : UIPopup
{
    public delegate void OnGoreChoice(bool gore);

    public Button _goreButton;
    public Button _noGoreButton;
    public AudioClip _noGoreConfirmSound;

    private OnGoreChoice _onGoreChoice;

    public override void Initialize()
    {
        _goreButton.onClick.AddListener(OnGoreButtonClick);
        _noGoreButton.onClick.AddListener(OnNoGoreButtonClick);
    }

    public void Show(OnGoreChoice callback)
    {
        _onGoreChoice = callback;
        Show();
    }

    private void OnGoreButtonClick()
    {
        UIManager.PlayButtonClick();
        Choose(true);
    }

    /// <summary>
    /// ShowGoreSelectPGConfirmation keeps the generic popup's callbacks, so ShowGeneric sets them
    /// first.
    /// </summary>
    private void OnNoGoreButtonClick()
    {
        UIManager.PlayButtonClick();

        UIGenericPopup genericPopup = UIManager._instance._genericPopup;
        genericPopup.ShowGeneric(genericPopup._goreSelectPGConfirmationMessage, genericPopup._confirmLocId, genericPopup._cancelLocId, OnNoGoreConfirmed, null);
        genericPopup.ShowGoreSelectPGConfirmation(_noGoreConfirmSound);
    }

    private void OnNoGoreConfirmed()
    {
        Choose(false);
    }

    private void Choose(bool gore)
    {
        UIManager._instance.SetRatingSelectValue(gore);
        GameStateBehaviour.Instance.UIGameModel.SetFlag(GameUIModel.SerializableFlag.HasSeen_RatingSelect.ToString(), true);
        GameStateBehaviour.Instance.Analytics.InitialGoreChoice(gore);

        Hide();

        if (_onGoreChoice != null)
        {
            _onGoreChoice(gore);
        }
    }
}
