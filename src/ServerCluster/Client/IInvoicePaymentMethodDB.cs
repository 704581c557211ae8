/*
 * Loads all invoice payment methods, reports whether one id is in use, and applies a batch of
 * changes through an UpdateBag.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IInvoicePaymentMethodDB
    {
        IList<InvoicePaymentMethod> LoadAll();
        bool IsUsed(Guid id);
        UpdateBag<InvoicePaymentMethod> Update(UpdateBag<InvoicePaymentMethod> invoicePaymentMethods);
    }
}
