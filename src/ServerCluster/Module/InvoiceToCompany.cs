using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A link between an invoice and a company.</summary>
    [Serializable]
    public class InvoiceToCompany : EntityBase
    {
        public Guid InvoiceId { get; set; }
        public Guid CompanyId { get; set; }
    }
}
