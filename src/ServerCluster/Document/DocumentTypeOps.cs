using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>Data access for the document types.</summary>
    public static class DocumentTypeOps
    {
        public static DocumentType Read(Access access, Guid documentTypeId)
        {
            throw new NotImplementedException();
        }

        public static IList<DocumentType> ReadAll(Access access)
        {
            throw new NotImplementedException();
        }

        public static Guid Insert(Access access, DocumentType documentType)
        {
            throw new NotImplementedException();
        }

        public static void Update(Access access, DocumentType documentType)
        {
            throw new NotImplementedException();
        }

        public static void Delete(Access access, Guid documentTypeId)
        {
            throw new NotImplementedException();
        }
    }
}
