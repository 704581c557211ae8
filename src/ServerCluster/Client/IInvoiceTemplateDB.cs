/*
 * InvoiceTemplate records: load all, save, load or get by Guid, update, and delete by object or by
 * id. Save and Update each return an InvoiceTemplate.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IInvoiceTemplateDB
    {
        IList<InvoiceTemplate> LoadAll();
        InvoiceTemplate Save(InvoiceTemplate invoiceTemplate);
        InvoiceTemplate Load(Guid id);
        InvoiceTemplate Get(Guid id);
        InvoiceTemplate Update(InvoiceTemplate invoiceTemplate);
        void Delete(InvoiceTemplate invoiceTemplate);
        void Delete(Guid id);
    }
}
