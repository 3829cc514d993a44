using ExtensionMethods;
using GameState;
using UnityEngine;

/// <summary>
/// Mother's solution: rewinds the level to its start, then plays the level's Hint_Solution (a
/// string of U, D, L, R) one move a turn, until it ends or the player takes over with Cancel.
/// </summary>
public class SolutionPlayerBehaviour : MonoBehaviour
{
    public static SolutionPlayerBehaviour Instance;

    public float SecondsBetweenTurns = 0.5f;

    /// <summary>
    /// Set from the start of the playback until the player returns to the game or the next level
    /// is built.
    /// </summary>
    public bool PlayingHint;

    private int _turn;

    public bool IsRewinding
    {
        get { return PlayingHint && MapBehaviour.Instance.IsRewindingLevel; }
    }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// fromStart begins the playback; each turn plays one move and asks for the next once
    /// everyone has stopped.
    /// </summary>
    public void PlayTurn(bool fromStart)
    {
        if (fromStart)
        {
            PlayingHint = true;
            _turn = 0;
            UIManager._instance.OnSolutionPlayerStarted();
            MapBehaviour.Instance.RewindLevel(() => PlayTurn(false));
            return;
        }

        string solution = GameStateBehaviour.Instance.UIGameModel.PlayingLevel.Hint_Solution;
        if (!PlayingHint || _turn >= solution.Length)
            return;

        string letter = solution[_turn++].ToString();
        IntVector2 move = System.Array.Find(new[] { new IntVector2(0, 1), new IntVector2(0, -1), new IntVector2(-1, 0), new IntVector2(1, 0) }, m => m.ToDirection() == letter);
        HandleInputBehaviour.Instance.PreOverrideSwipe();
        HandleInputBehaviour.Instance.FakeMove(move);
        MapBehaviour.Instance.ExecuteWhenEveryoneDoneMoving(() => LeanTween.delayedCall(SecondsBetweenTurns, () => PlayTurn(false)), false);
    }

    public void ReturnToGame()
    {
        PlayingHint = false;
        UIManager._instance.OnSolutionPlayerComplete();
    }
}
