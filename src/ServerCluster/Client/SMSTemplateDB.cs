/*
 * Client-side access to message templates. Loading one template is handled by the ObjectDB base
 * class; listing and deleting are passed straight to the injected template service.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.Utils.Common;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public class SMSTemplateDB : ObjectDB<MessageTemplate, IMessageTemplateService>, ISMSTemplateDB
    {
        #region Constructors

        public SMSTemplateDB(IMessageTemplateService messageTemplateService)
            : base(messageTemplateService)
        {
        }

        #endregion Constructors

        #region Methods

        public IList<MessageTemplate> LoadAll()
        {
            // m_entityService is the service handed to the ObjectDB base constructor.
            return m_entityService.LoadAll();
        }

        public void Delete(Guid id)
        {
            m_entityService.Delete(id);
        }

        #endregion Methods
    }
}
