/*
 * Base for cloud loaders that finish asynchronously: it keeps the completion callback for
 * subclasses, starts State at Idle, and provides SetOutput to deserialize downloaded bytes.
 */
using System;
using GameState.Persistence.Models;

namespace GameState.Persistence.Cloud
{
    public abstract class CloudLoaderBase : LoaderBase
    {
        protected Action _loadCompleteCallback;
        
        public CloudLoaderBase(string filename, bool showLog = false) : base(filename, showLog)
        {
            this.State = CloudLoadState.Idle;
        }

        public CloudLoadState State
        {
            get;
            protected set;
        }

        protected void SetOutput(SaveGameMetadata saveGameMetadata, byte[] rawData)
        {
            // Any deserialization error sets Result to Error and leaves Output and TimeLoaded as
            // they were.
            try
            {
                var deserializer = new GameDataDeserializer();

                var data = deserializer.DeserializeSaveGameData(rawData);
                this.Output = new LoaderOutput(saveGameMetadata, data);
                this.Result = FileOperationResult.Success;

                this.TimeLoaded = DateTime.Now;
            }
            catch (Exception)
            {
                this.Result = FileOperationResult.Error;
            }
        }
    }
}
