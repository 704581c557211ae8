using System;

namespace PELDEBEX.ServerCluster.MetaData
{
    /// <summary>The definition of a custom field of a project.</summary>
    [Serializable]
    public class ProjectMeta : EntityMeta
    {
    }
}
