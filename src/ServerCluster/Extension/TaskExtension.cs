using System;

namespace PELDEBEX.ServerCluster.Extension
{
    /// <summary>The custom-field values of a task.</summary>
    [Serializable]
    public class TaskExtension : ObjectExtension
    {
    }
}
