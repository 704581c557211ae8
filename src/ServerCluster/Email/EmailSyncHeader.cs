using System;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Email
{
    /// <summary>What a client needs to know to synchronize an e-mail: its id and when it last changed.</summary>
    [Serializable]
    public class EmailSyncHeader : SyncHeader
    {
    }
}
