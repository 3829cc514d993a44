/*
 * Event data carrying one saved game, passed on by a load.
 */
using System;
using GameState.Persistence.Models;

namespace GameState.Persistence
{
    public class LoadedDataEventArgs : EventArgs
    {
        public SavedGame SavedGame;
    }
}
