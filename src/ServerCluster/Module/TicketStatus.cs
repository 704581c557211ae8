using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A status a ticket can have.</summary>
    [Serializable]
    public class TicketStatus : EntityBase
    {
        public string Name { get; set; }
    }
}
