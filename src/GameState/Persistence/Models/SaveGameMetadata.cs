/*
 * ID, free-form info and last change time of one save.
 */
using System;

namespace GameState.Persistence.Models
{
    public class SaveGameMetadata
    {
        public string ID;
        public string Info;
        public DateTime LastModifiedDate;
    }
}
