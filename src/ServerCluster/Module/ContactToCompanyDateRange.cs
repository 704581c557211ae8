using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A period during which a contact belonged to a company.</summary>
    [Serializable]
    public class ContactToCompanyDateRange : EntityBase
    {
        public Guid ContactId { get; set; }
        public Guid CompanyId { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
