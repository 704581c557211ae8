/*
 * Loads all invoice discounts and applies a batch of changes through an UpdateBag, getting an
 * UpdateBag back.
 */
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IInvoiceDiscountDB
    {
        IList<InvoiceDiscount> LoadAll();
        UpdateBag<InvoiceDiscount> Update(UpdateBag<InvoiceDiscount> invoiceDiscounts);
    }
}
