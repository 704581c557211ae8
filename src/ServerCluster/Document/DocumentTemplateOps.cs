using System;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>Data access for the document templates, one per file extension.</summary>
    public static class DocumentTemplateOps
    {
        public static DocumentTemplateLong Read(Access access, string ext)
        {
            throw new NotImplementedException();
        }

        public static void Delete(Access access, string ext)
        {
            throw new NotImplementedException();
        }
    }
}
