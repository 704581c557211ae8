using System;

namespace PELDEBEX.ServerCluster.Sync.Microsoft365
{
    /// <summary>A calendar of a Microsoft 365 account.</summary>
    [Serializable]
    public class Microsoft365CalendarFolder : SyncFolder
    {
    }
}
