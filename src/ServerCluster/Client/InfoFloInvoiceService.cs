using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public class InfoFloInvoiceService : ObjectService<PELDEBEX.ServerCluster.Module.InfoFloInvoice>, IInfoFloInvoiceService
    {
        /// <summary>
        /// The invoices of the vendor and invoice type (null or empty: any) ordered and created within the dates
        /// given; those already invoiced only when <paramref name="isShowInvoice"/> is set.
        /// </summary>
        public IList<PELDEBEX.ServerCluster.Module.InfoFloInvoice> LoadAll(string vendor, string invoiceType, DateTime? orderDateFrom, DateTime? orderDateTo,
            DateTime? createdOnFrom, DateTime? createdOnTo, bool isShowInvoice)
        {
            return LoadAll().Where(i => (string.IsNullOrEmpty(vendor) || i.Vendor == vendor) &&
                                        (string.IsNullOrEmpty(invoiceType) || i.InvoiceType == invoiceType) &&
                                        (orderDateFrom == null || i.OrderDate >= orderDateFrom) &&
                                        (orderDateTo == null || i.OrderDate <= orderDateTo) &&
                                        (createdOnFrom == null || i.CreatedOn >= createdOnFrom) &&
                                        (createdOnTo == null || i.CreatedOn <= createdOnTo) &&
                                        (isShowInvoice || !i.IsInvoiced))
                .OrderBy(i => i.OrderDate)
                .ToList();
        }
    }
}
