using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Common
{
    /// <summary>Data access for the MS Word templates.</summary>
    public static class MSWordTemplateOps
    {
        public static MSWordTemplate LoadByTemplateId(Access access, Guid templateId)
        {
            throw new NotImplementedException();
        }

        public static MSWordTemplate ReadDefault(Access access, MSWordTemplateType templateType)
        {
            throw new NotImplementedException();
        }

        public static IList<MSWordTemplate> LoadByTemplateType(Access access, MSWordTemplateType templateType)
        {
            throw new NotImplementedException();
        }

        public static Guid Insert(Access access, MSWordTemplate template)
        {
            throw new NotImplementedException();
        }

        public static void Update(Access access, MSWordTemplate template)
        {
            throw new NotImplementedException();
        }

        public static void Delete(Access access, MSWordTemplate template)
        {
            throw new NotImplementedException();
        }
    }
}
