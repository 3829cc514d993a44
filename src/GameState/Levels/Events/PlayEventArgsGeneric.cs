namespace GameState.Levels.Events {
	/// <summary>
	/// StartingCountdownLevel and TurnCompleted carry the turns left (int); CorpsePlaced carries a
	/// CorpsePlacedInfo.
	/// </summary>
	public class PlayEventArgsGeneric< T > : PlayEventArgs {
		public T Value;

		public PlayEventArgsGeneric( PlayEventType type, T value ) : base( type ) {
			Value = value;
		}
	}
}
