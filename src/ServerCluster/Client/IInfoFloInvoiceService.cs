/*
 * Object service for InfoFloInvoice that adds a filtered list and an update returning an
 * InfoFloInvoice.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IInfoFloInvoiceService : IObjectService<PELDEBEX.ServerCluster.Module.InfoFloInvoice>
    {
        /// <summary>
        /// The order and creation dates each come as a nullable from and to pair. They sit
        /// alongside vendor and invoice type strings and the isShowInvoice flag.
        /// </summary>
        IList<PELDEBEX.ServerCluster.Module.InfoFloInvoice> LoadAll(string vendor, string invoiceType, DateTime? orderDateFrom, DateTime? orderDateTo, DateTime? createdOnFrom, DateTime? createdOnTo, bool isShowInvoice);
        PELDEBEX.ServerCluster.Module.InfoFloInvoice Update(PELDEBEX.ServerCluster.Module.InfoFloInvoice infoFloInvoice);
    }
}
