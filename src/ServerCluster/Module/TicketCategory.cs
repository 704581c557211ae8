using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A category a ticket can belong to.</summary>
    [Serializable]
    public class TicketCategory : EntityBase
    {
        public string Name { get; set; }
    }
}
