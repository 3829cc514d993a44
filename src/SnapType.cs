/// <summary>
/// The audio mixer snapshots that AudioManagerBehaviour moves between.
/// </summary>
public enum SnapType
{
    Default,
    Echo,
    Muffled,
    Videostore
}
