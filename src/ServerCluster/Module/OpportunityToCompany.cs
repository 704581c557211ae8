using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A link between an opportunity and a company.</summary>
    [Serializable]
    public class OpportunityToCompany : EntityBase
    {
        public Guid OpportunityId { get; set; }
        public Guid CompanyId { get; set; }
    }
}
