/*
 * InvoiceTemplate object service that adds load by id, an update returning the template, and
 * delete by object.
 */
using System;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IInvoiceTemplateService : IObjectService<InvoiceTemplate>
    {
        InvoiceTemplate Load(Guid id);
        InvoiceTemplate Update(InvoiceTemplate invoiceTemplate);
        void Delete(InvoiceTemplate invoiceTemplate);
    }
}
