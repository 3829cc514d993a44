using System.Text;
using GameState.Persistence.Models;
using UnityEngine;

namespace GameState
{
    /// <summary>
    /// A save file's bytes are the UTF-8 JSON of a VersionedSaveFile, locally and in the cloud.
    /// </summary>
    public class GameDataDeserializer
    {
        public VersionedSaveFile DeserializeSaveGameData(byte[] rawData)
        {
            return JsonUtility.FromJson<VersionedSaveFile>(Encoding.UTF8.GetString(rawData));
        }
    }
}
