/// <summary>
/// Where an actor's kill animation stands, as its keyframe events mark it.
/// </summary>
public enum AnimationState
{
    Start,
    Slow,
    Done
}
