/*
 * Fills the level intro transition with the name of the playing level and a subtitle with its
 * position. Any "[current]" and "[max]" tokens in the translated subtitle are replaced with the
 * level number and the number of levels in its episode.
 */
using UnityEngine;
using TMPro;

public class UILevelIntroScreen : UIBloodTransition
{
    public TextMeshProUGUI _levelText;
    public TextMeshProUGUI _subtitle;
    public string _subtitleLocID;

    public string _token_CurrentLevel = "[current]";
    public string _token_MaxLevel = "[max]";

    public override void StartTransition(UIManager.OnTransitionCompleteEvent onTransitionCompleteEvent)
    {
        // The base transition starts first, and the text is filled in right after it within the
        // same call.
        base.StartTransition(onTransitionCompleteEvent);

        _levelText.text = LocalizationManager.Instance.Translate(GameState.GameStateBehaviour.Instance.UIGameModel.PlayingLevel.Name_BabelID);
        _subtitle.text = LocalizationManager.Instance.Translate(_subtitleLocID);
        // Example: if the subtitle translates to "Level [current] of [max]" for level 3 of a
        // 10-level episode, these two replacements produce "Level 3 of 10".
        _subtitle.text = _subtitle.text.Replace(_token_CurrentLevel, GameState.GameStateBehaviour.Instance.UIGameModel.PlayingLevel.Number.ToString());
        _subtitle.text = _subtitle.text.Replace(_token_MaxLevel, GameState.GameStateBehaviour.Instance.UIGameModel.PlayingLevel.Episode.Levels.Length.ToString());
    }

    private void OnLoadLevel()
    {
        UIManager._instance.StartPlay();
    }
}
