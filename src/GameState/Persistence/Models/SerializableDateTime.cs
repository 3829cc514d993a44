using System;

namespace GameState.Persistence.Models
{
    /// <summary>
    /// A date as the serializer can write it: its ticks. Zero ticks means no date was saved.
    /// </summary>
    [Serializable]
    public struct SerializableDateTime
    {
        public long Value;

        public static implicit operator SerializableDateTime(DateTime date)
        {
            return new SerializableDateTime { Value = date.Ticks };
        }

        public static implicit operator DateTime(SerializableDateTime date)
        {
            return new DateTime(date.Value);
        }
    }
}
