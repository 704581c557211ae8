using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A link between a ticket and a contact.</summary>
    [Serializable]
    public class TicketToContact : EntityBase
    {
        public Guid TicketId { get; set; }
        public Guid ContactId { get; set; }
    }
}
