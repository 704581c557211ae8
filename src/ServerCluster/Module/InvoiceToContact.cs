using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A link between an invoice and a contact.</summary>
    [Serializable]
    public class InvoiceToContact : EntityBase
    {
        public Guid InvoiceId { get; set; }
        public Guid ContactId { get; set; }
    }
}
