/*
 * Serves email account templates to remote callers. Each load, batch update and usage check is
 * forwarded unchanged to the injected template service, and this class adds no logic of its own.
 * Because it derives from MarshalByRefObject, callers in another application domain reach it
 * through a proxy.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;

using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Application
{
    public class EmailAccountTemplateDB :  MarshalByRefObject, IEmailAccountTemplateDB
    {
        private readonly IEmailAccountTemplateService _emailAccountTemplateService;

        public EmailAccountTemplateDB(IEmailAccountTemplateService emailAccountTemplateService)
        {
            _emailAccountTemplateService = emailAccountTemplateService;
        }

        public IList<EmailAccountTemplate> LoadAll()
        {
            return _emailAccountTemplateService.LoadAll();
        }

        public UpdateBag<EmailAccountTemplate> Update(UpdateBag<EmailAccountTemplate> 
            emailAccountTemplates)
        {
            return _emailAccountTemplateService.Update(emailAccountTemplates);
        }

        public bool IsUsed(Guid id)
        {
            return _emailAccountTemplateService.IsUsed(id);
        }
	
	
	/// <summary>
	/// Returning null gives the remoting lease no expiry, so the object is not disconnected after
	/// the default lease time.
	/// </summary>
	public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
