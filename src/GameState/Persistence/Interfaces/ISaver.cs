/*
 * Declares a saver that writes a versioned save file under a filename along with total play
 * seconds, reporting the result through SaveSuccess or SaveFail.
 */
using System;
using GameState.Persistence.Models;
using JetBrains.Annotations;

namespace GameState.Persistence.Interfaces {
	public interface ISaver {
		[PublicAPI] event EventHandler SaveSuccess;
		[PublicAPI] event EventHandler SaveFail;
		
		[PublicAPI] void Save( string filename, VersionedSaveFile versionedSaveFile, int totalPlaySeconds );
	}
}
