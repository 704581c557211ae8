using System;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    [Serializable]
    public class Project : EntityBase
    {
        public string Name { get; set; }
        public ProjectType Type { get; set; }
        public DateTime CreatedOn { get; set; }

        /// <summary>The number e-mails about the project carry in their subject.</summary>
        public string TicketId { get; set; }

        /// <summary>Whether the project is disabled (completed).</summary>
        public bool IsDisabled { get; set; }

        public bool IsRemoved { get; set; }
    }
}
