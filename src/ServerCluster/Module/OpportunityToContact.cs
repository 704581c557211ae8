using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A link between an opportunity and a contact.</summary>
    [Serializable]
    public class OpportunityToContact : EntityBase
    {
        public Guid OpportunityId { get; set; }
        public Guid ContactId { get; set; }
    }
}
