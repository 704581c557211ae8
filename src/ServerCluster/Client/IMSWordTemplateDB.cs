/*
 * MSWordTemplate storage: read by id, read the default or all templates of an MSWordTemplateType,
 * insert returning a Guid, update, and delete by id.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IMSWordTemplateDB
    {
        MSWordTemplate Read(Guid templateId);
        MSWordTemplate ReadDefault(MSWordTemplateType templateType);
        IList<MSWordTemplate> ReadAll(MSWordTemplateType templateType);
        Guid Insert(MSWordTemplate template);
        void Update(MSWordTemplate template);
        void Delete(Guid templateId);
    }
}
