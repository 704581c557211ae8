/*
 * Invoice number records: list, save, load or get by id, update, and delete by object or by id.
 * GetNewInvoiceNumber returns a string for a given InvoiceType.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IInvoiceNumberDB
    {
        IList<InvoiceNumber> LoadAll();
        InvoiceNumber Save(InvoiceNumber invoiceNumber);
        InvoiceNumber Load(Guid id);
        InvoiceNumber Get(Guid id);
        InvoiceNumber Update(InvoiceNumber invoiceNumber);
        void Delete(InvoiceNumber invoiceNumber);
        void Delete(Guid id);
        string GetNewInvoiceNumber(InvoiceType type);
    }
}
