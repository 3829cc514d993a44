/*
 * A series saves only the shared ID, lock and progress fields.
 */
using System;

namespace GameState.Persistence.Models
{
    [Serializable]
    public class PersistSeries : PersistStructureBase
    {
    }
}
