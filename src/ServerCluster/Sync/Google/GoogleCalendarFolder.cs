using System;

namespace PELDEBEX.ServerCluster.Sync.Google
{
    /// <summary>A calendar of a Google account.</summary>
    [Serializable]
    public class GoogleCalendarFolder : SyncFolder
    {
    }
}
