/// <summary>
/// Plays one streak mark's animation by firing the animator trigger whose name matches the chosen
/// State value exactly.
/// </summary>
public class UIDailyDeathScreen_StreakMark : UnityEngine.MonoBehaviour
{
    public enum State
    {
        Initial,
        ToComplete,
        Complete
    }

    public UnityEngine.Animator _animator;

    public void SetState(State state)
    {
        _animator.SetTrigger(state.ToString());
    }
}
