using System;

namespace GameState.Persistence.Cloud
{
    /// <summary>
    /// DeleteSaveGame deletes the named save and calls back whether it succeeded.
    /// </summary>
    public abstract class DeleterBase
    {
        protected readonly string _filename;
        protected readonly Action<bool> _callback;

        protected DeleterBase(string filename, Action<bool> callback)
        {
            this._filename = filename;
            this._callback = callback;
        }

        public abstract void DeleteSaveGame();
    }
}
