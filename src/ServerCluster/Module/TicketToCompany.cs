using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A link between a ticket and a company.</summary>
    [Serializable]
    public class TicketToCompany : EntityBase
    {
        public Guid TicketId { get; set; }
        public Guid CompanyId { get; set; }
    }
}
