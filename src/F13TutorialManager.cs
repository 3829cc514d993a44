using GameState;

/// <summary>
/// The first level's tutorial: started by its first dialog, stepped by each tutorial dialog, and
/// once completed, or skipped by leaving, never shown again (a game flag keeps that).
/// </summary>
public static class F13TutorialManager
{
    private const string TutorialDoneFlag = "TutorialDone";

    private static bool _running;

    public static void MaybeStartTutorial()
    {
        _running = GameStateBehaviour.Instance.UIGameModel.GetFlag(TutorialDoneFlag) != true;
    }

    /// <summary>
    /// True while the tutorial runs, so its next dialog shows.
    /// </summary>
    public static bool MaybeAdvanceTutorial()
    {
        return _running;
    }

    public static void MaybeCompleteTutorial()
    {
        if (!_running)
            return;
        _running = false;
        GameStateBehaviour.Instance.UIGameModel.SetFlag(TutorialDoneFlag, true);
    }

    public static void MaybeSkipTutorial()
    {
        MaybeCompleteTutorial();
    }
}
