using System;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A link between an invoice and a contact.</summary>
    [Serializable]
    public class InvoiceToContact
    {
        public Guid InvoiceId { get; set; }
        public Guid ContactId { get; set; }
    }
}
