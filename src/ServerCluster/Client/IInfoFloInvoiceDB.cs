/*
 * Remote contract for InfoFlo invoices: filtered loading, the lists of vendors and invoice types,
 * and updating one invoice.
 */
using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IInfoFloInvoiceDB
    {
        /// <summary>
        /// Takes vendor and invoice type as strings, two nullable date ranges (order date and
        /// creation date), and a flag.
        /// </summary>
        IList<PELDEBEX.ServerCluster.Module.InfoFloInvoice> LoadAll(string vendor, string invoiceType, DateTime? orderDateFrom, DateTime? orderDateTo, DateTime? createdOnFrom, DateTime? createdOnTo, bool isShowInvoice);
        IList<string> LoadVendors();
        IList<string> LoadInvoiceTypes();
        /// <summary>
        /// Returns an invoice after the update.
        /// </summary>
        PELDEBEX.ServerCluster.Module.InfoFloInvoice Update(PELDEBEX.ServerCluster.Module.InfoFloInvoice infoFloInvoice);
    }
}
