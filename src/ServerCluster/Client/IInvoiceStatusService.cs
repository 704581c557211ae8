/*
 * InvoiceStatus object service that adds load by id, an update returning the status, and delete by
 * object.
 */
using System;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IInvoiceStatusService : IObjectService<InvoiceStatus>
    {
        InvoiceStatus Load(Guid id);
        InvoiceStatus Update(InvoiceStatus invoiceStatus);
        void Delete(InvoiceStatus invoiceStatus);
    }
}
