using System;

namespace GameState.Levels.Events {
	/// <summary>
	/// What happened in play; events that carry a value come as PlayEventArgsGeneric.
	/// </summary>
	public class PlayEventArgs : EventArgs {
		public PlayEventType Type;

		public PlayEventArgs( PlayEventType type ) {
			Type = type;
		}
	}
}
