/*
 * Reads and writes MS Word templates through EntityDao of MSWordTemplate. Each method runs on the
 * Access it is given, so it joins that access's open transaction, if there is one.
 */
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
            return EntityDao<MSWordTemplate>.Read(access, templateId);
        }

        /// <summary>The default template of the type, or null.</summary>
        public static MSWordTemplate ReadDefault(Access access, MSWordTemplateType templateType)
        {
            // LoadFirst appends LIMIT 1, so if several templates of one type are marked default,
            // whichever row PostgreSQL returns first is the one returned.
            return EntityDao<MSWordTemplate>.LoadFirst(access, "TemplateType = @type AND IsDefault", TypeParameter(templateType));
        }

        public static IList<MSWordTemplate> LoadByTemplateType(Access access, MSWordTemplateType templateType)
        {
            return EntityDao<MSWordTemplate>.LoadWhere(access, "TemplateType = @type ORDER BY Name", TypeParameter(templateType));
        }

        public static Guid Insert(Access access, MSWordTemplate template)
        {
            return EntityDao<MSWordTemplate>.Insert(access, template);
        }

        public static void Update(Access access, MSWordTemplate template)
        {
            EntityDao<MSWordTemplate>.Update(access, template);
        }

        /// <summary>
        /// EntityDao.Delete ignores a null template.
        /// </summary>
        public static void Delete(Access access, MSWordTemplate template)
        {
            EntityDao<MSWordTemplate>.Delete(access, template);
        }

        private static Parameters TypeParameter(MSWordTemplateType templateType)
        {
            // The enum is bound as its int value, e.g. None as 0.
            return new Parameters { { "@type", (int)templateType } };
        }
    }
}
