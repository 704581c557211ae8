using System;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>Data access for the document templates, one per file extension.</summary>
    public static class DocumentTemplateOps
    {
        /// <summary>The template of the file extension, or null.</summary>
        public static DocumentTemplateLong Read(Access access, string ext)
        {
            var template = EntityDao<DocumentTemplate>.LoadFirst(access, "Extension = @ext", new Parameters { { "@ext", ext } });
            return template == null ? null : new DocumentTemplateLong { DocumentTemplate = template };
        }

        public static void Delete(Access access, string ext)
        {
            EntityDao<DocumentTemplate>.DeleteWhere(access, "Extension = @ext", new Parameters { { "@ext", ext } });
        }
    }
}
