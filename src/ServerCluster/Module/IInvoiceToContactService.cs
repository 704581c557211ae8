/*
 * Returns invoice-to-contact links for the given PageSortFilter as a ListResponse.
 */
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Module
{
    public interface IInvoiceToContactService
    {
        ListResponse<InvoiceToContact> LoadAll(PageSortFilter pageSortFilter);
    }
}
