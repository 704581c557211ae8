/*
 * Forwards SMS detail listing and read marking to the detail service, and sends messages through a
 * separate send service.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Application
{
    public class SMSDetailDB : ObjectDB<SMSDetail, ISMSDetailService>, ISMSDetailDB
    {
        private readonly ISMSMessageSendService _smsMessageSendService;
        public SMSDetailDB(ISMSDetailService smsDetailService, ISMSMessageSendService smsMessageSendService) : base(smsDetailService)
        {
            _smsMessageSendService = smsMessageSendService;
        }

        public Object.ListResponse<SMSDetail> LoadAll(Object.PageSortFilter pageSortFilter)
        {
            return m_entityService.LoadAll(pageSortFilter);
        }

        public SMSInfo Send(SMSSendDetailArgs smsSendDetailArgs)
        {
            // Reads Result on what the send service returns, so the caller receives the SMSInfo
            // synchronously once sending has finished.
            return _smsMessageSendService.Send(smsSendDetailArgs).Result;
        }

        public void MarkAsRead(IList<Guid> ids)
        {
            m_entityService.MarkAsRead(ids);
        }
    }
}
