/*
 * InvoiceNumber object service that adds load by id, an update returning the InvoiceNumber, and
 * delete by object.
 */
using System;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IInvoiceNumberService : IObjectService<InvoiceNumber>
    {
        InvoiceNumber Load(Guid id);
        InvoiceNumber Update(InvoiceNumber invoiceNumber);
        void Delete(InvoiceNumber invoiceNumber);
    }
}
