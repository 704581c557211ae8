/*
 * Loads all invoice terms, reports whether one id is in use, and applies a batch of changes
 * through an UpdateBag.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IInvoiceTermDB
    {
        IList<InvoiceTerm> LoadAll();
        bool IsUsed(Guid id);
        UpdateBag<InvoiceTerm> Update(UpdateBag<InvoiceTerm> invoiceTerms);
    }
}
