/*
 * Remotable wrapper that exposes contact-to-company date ranges by contact or by company and
 * replaces the ranges for one contact and company pair. Every call is delegated to the injected
 * service. Both loaders read the Result of the service call before returning, so the remote caller
 * gets a plain list.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Application
{
    public class ContactToCompanyDateRangeDB : MarshalByRefObject, IContactToCompanyDateRangeDB
    {
        private readonly IContactToCompanyDateRangeService _contactToCompanyDateRangeService;

        public ContactToCompanyDateRangeDB
        (
            IContactToCompanyDateRangeService contactToCompanyDateRangeService)
        {
            this._contactToCompanyDateRangeService = contactToCompanyDateRangeService;
        }

        public IList<ContactToCompanyDateRange> LoadAllByContactId(Guid contactId)
        {
            return this._contactToCompanyDateRangeService.LoadAllByContactId(contactId).Result;
        }

        public IList<ContactToCompanyDateRange> LoadAllByCompanyId(Guid companyId)
        {
            return this._contactToCompanyDateRangeService.LoadAllByCompanyId(companyId).Result;
        }

        /// <summary>
        /// The contact id, company id and new ranges go to UpdateDateRange unchanged.
        /// </summary>
        public void Refresh(Guid contactId, Guid companyId, IList<ContactToCompanyDateRange> dateRanges)
        {
            this._contactToCompanyDateRangeService.UpdateDateRange(contactId, companyId, dateRanges);
        }

        /// <summary>
        /// Null lease means no remoting expiry; the instance lives as long as its host application
        /// domain.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
