/*
 * Loads all e-mail account templates and tells whether one template id is in use. It applies a
 * batch of changes through an UpdateBag.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IEmailAccountTemplateDB
    {
        IList<EmailAccountTemplate> LoadAll();
        bool IsUsed(Guid id);
        UpdateBag<EmailAccountTemplate> Update(UpdateBag<EmailAccountTemplate> emailAccountTemplates);
    }
}
