/// <summary>
/// Marks the behaviour that turns the player's swipes, keys and stick into the killer's moves.
/// </summary>
public interface IPlayerInput
{
    bool CanProcessInput();
}
