using System;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>The id and name of a project, for lists and look-ups.</summary>
    [Serializable]
    public class ProjectShort
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}
