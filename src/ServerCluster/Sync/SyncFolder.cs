using System;

namespace PELDEBEX.ServerCluster.Sync
{
    /// <summary>A calendar or mail folder of an outside account, as its service names it.</summary>
    [Serializable]
    public abstract class SyncFolder
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
