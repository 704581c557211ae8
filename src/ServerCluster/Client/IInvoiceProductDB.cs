/*
 * Invoice products: a list shaped by a PageSortFilter, a batch update through UpdateBag, and a
 * single Save that returns an InvoiceProduct.
 */
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IInvoiceProductDB
    {
        IList<InvoiceProduct> LoadAll(PageSortFilter pageSortFilter);
        UpdateBag<InvoiceProduct> Update(UpdateBag<InvoiceProduct> invoiceProducts);
        InvoiceProduct Save(InvoiceProduct invoiceProduct);
    }
}
