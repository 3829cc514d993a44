/// <summary>
/// Who stands on a map tile: the killer, a victim, a SWAT cop, or a cat that must not be touched.
/// </summary>
public enum ActorType
{
    Player,
    Victim1,
    SwatCop,
    Cat
}
