using System;

namespace PELDEBEX.ServerCluster.Extension
{
    /// <summary>The custom-field values of a project.</summary>
    [Serializable]
    public class ProjectExtension : ObjectExtension
    {
    }
}
