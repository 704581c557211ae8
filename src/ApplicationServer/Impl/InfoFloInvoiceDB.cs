/*
 * Serves invoice data through an injected IInfoFloInvoiceService, together with the lists of
 * vendors and invoice types stored as server settings. LoadAll and Update pass straight through to
 * the service. The two lookup lists are read as JSON strings from IServerSettingDao and
 * deserialised into string lists on each call.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.Utils.Json;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Server.Config;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Application
{
    public class InfoFloInvoiceDB : MarshalByRefObject, IInfoFloInvoiceDB
    {
        private readonly IInfoFloInvoiceService m_infoFloInvoiceService;
        private readonly IServerSettingDao m_serverSettingDao;

        public InfoFloInvoiceDB(IInfoFloInvoiceService infoFloInvoiceService, IServerSettingDao serverSettingDao)
        {
            this.m_infoFloInvoiceService = infoFloInvoiceService;
            this.m_serverSettingDao = serverSettingDao;
        }

        /// <summary>
        /// Filters are forwarded unchanged, including null date bounds, and the result goes through
        /// LargeQuery.HandleList before it is returned.
        /// </summary>
        public IList<Module.InfoFloInvoice> LoadAll(string vendor, string invoiceType, DateTime? orderDateFrom, DateTime? orderDateTo, DateTime? createdOnFrom, DateTime? createdOnTo, bool isShowInvoice)
        {
            var result = this.m_infoFloInvoiceService.LoadAll(vendor, invoiceType, orderDateFrom, orderDateTo, createdOnFrom, createdOnTo, isShowInvoice);
            LargeQuery.HandleList(result);
            return result;
        }

        public IList<string> LoadVendors()
        {
            // The setting's Value must hold a JSON array of strings; for example, ["A","B"] gives
            // a list of two entries. LoadInvoiceTypes reads its own key the same way.
            return JsonUtils.FromJson<IList<string>>(this.m_serverSettingDao.Get("InfoFlo_Invoice_Vendors").Value);
        }

        public IList<string> LoadInvoiceTypes()
        {
            return JsonUtils.FromJson<IList<string>>(this.m_serverSettingDao.Get("InfoFlo_Invoice_InvoiceTypes").Value);
        }

        public Module.InfoFloInvoice Update(Module.InfoFloInvoice infoFloInvoice)
        {
            return this.m_infoFloInvoiceService.Update(infoFloInvoice);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
