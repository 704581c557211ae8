using System;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Calendar
{
    /// <summary>What a client needs to know to synchronize a calendar item: its id and when it last changed.</summary>
    [Serializable]
    public class CalendarSyncHeader : SyncHeader
    {
    }
}
