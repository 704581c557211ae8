using System;

namespace PELDEBEX.ServerCluster.MetaData
{
    /// <summary>The definition of a custom field of a task.</summary>
    [Serializable]
    public class TaskMeta : EntityMeta
    {
    }
}
