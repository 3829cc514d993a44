namespace GameState.GameEventArgs
{
    /// <summary>
    /// A corpse now lying on the map; CurrentBodyCount is the killer's body count counting it.
    /// </summary>
    public class CorpsePlacedInfo
    {
        public ActorBehaviour DeadActor;
        public int CurrentBodyCount;
        public bool ContributesToBodyCount;
    }
}
