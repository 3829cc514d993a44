namespace GameState.PlayerControllers
{
    /// <summary>
    /// The killer's last kill of a level: while it plays, input, dialogs and pausing wait.
    /// </summary>
    public class FinalKillState
    {
        public bool _isFinalKill;
    }
}
