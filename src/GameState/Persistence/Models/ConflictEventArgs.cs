/*
 * Event data listing the cloud saves that conflict with one another.
 */
using System;
using System.Collections.Generic;

namespace GameState.Persistence.Models
{
    public class ConflictEventArgs : EventArgs
    {
        public List<SaveGameMetadata> Saves;
    }
}
