using System;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>What a client needs to know to synchronize a category: its id and when it last changed.</summary>
    [Serializable]
    public class CategorySyncHeader : SyncHeader
    {
    }
}
