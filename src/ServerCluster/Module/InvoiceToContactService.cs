/*
 * Presents item relations between contacts and invoices as InvoiceToContact links; the mapping
 * reads the relation's left id as the contact and its right id as the invoice.
 */
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Module
{
    public class InvoiceToContactService : ItemLinkService<InvoiceToContact>, IInvoiceToContactService
    {
        public InvoiceToContactService()
            : base(EntityType.Contact, ItemType.Invoice, r => new InvoiceToContact { InvoiceId = r.RightId, ContactId = r.LeftId })
        {
        }
    }
}
