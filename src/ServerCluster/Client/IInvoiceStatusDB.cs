/*
 * InvoiceStatus records: load all, save, load or get by id, update, and delete by object or by id.
 * Save and Update each return an InvoiceStatus.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IInvoiceStatusDB
    {
        IList<InvoiceStatus> LoadAll();
        InvoiceStatus Save(InvoiceStatus invoiceStatus);
        InvoiceStatus Load(Guid id);
        InvoiceStatus Get(Guid id);
        InvoiceStatus Update(InvoiceStatus invoiceStatus);
        void Delete(InvoiceStatus invoiceStatus);
        void Delete(Guid id);
    }
}
