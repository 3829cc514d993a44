/*
 * Declares a save-game loader. Load reports completion through its callback, and Output,
 * TimeLoaded and Result then describe the outcome. When several saves clash,
 * MultipleSaveGameConflict is raised. ResolveConflict then takes one save's metadata to keep and a
 * list of others to delete. BackupSaveFileLocally copies the save file to local storage.
 */
using System;
using GameState.Persistence.Models;
using JetBrains.Annotations;

namespace GameState.Persistence.Interfaces {
	public interface ILoader {
		[PublicAPI] event EventHandler< ConflictEventArgs > MultipleSaveGameConflict;

		[PublicAPI] LoaderOutput Output { get; }

		[PublicAPI] DateTime? TimeLoaded { get; }

		FileOperationResult Result { get; }

		[PublicAPI] void Load( Action loadCompleteCallback );

		[PublicAPI] void ResolveConflict( SaveGameMetadata keepSave, System.Collections.Generic.List< SaveGameMetadata > deleteSaves );

		[PublicAPI] void BackupSaveFileLocally();
	}
}
