/*
 * Thin read, insert, update and delete wrappers over EntityDao for document types, each working in
 * the caller's Access; ReadAll sorts them by name.
 */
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
            return EntityDao<DocumentType>.Read(access, documentTypeId);
        }

        public static IList<DocumentType> ReadAll(Access access)
        {
            return EntityDao<DocumentType>.LoadWhere(access, "ORDER BY Name");
        }

        /// <summary>
        /// Returns the id that EntityDao.Insert gives back for the stored type.
        /// </summary>
        public static Guid Insert(Access access, DocumentType documentType)
        {
            return EntityDao<DocumentType>.Insert(access, documentType);
        }

        public static void Update(Access access, DocumentType documentType)
        {
            EntityDao<DocumentType>.Update(access, documentType);
        }

        public static void Delete(Access access, Guid documentTypeId)
        {
            // Removes the one type with that id.
            EntityDao<DocumentType>.Delete(access, documentTypeId);
        }
    }
}
