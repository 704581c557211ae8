using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A link between a phone and a company.</summary>
    [Serializable]
    public class PhoneToCompany : EntityBase
    {
        public Guid PhoneId { get; set; }
        public Guid CompanyId { get; set; }
    }
}
