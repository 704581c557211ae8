using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>Data access for documents: life cycle, check-out and check-in.</summary>
    public static class DocumentOps
    {
        /// <summary>The document with the given version (empty: the latest).</summary>
        public static DocumentLong Read(Access access, Guid userId, Guid documentId, Guid versionId)
        {
            throw new NotImplementedException();
        }

        public static Document Read(Access access, Guid documentId)
        {
            throw new NotImplementedException();
        }

        public static DocumentLong Insert(Access access, Guid userId, DocumentLong documentLong, VersionRequest verRequest)
        {
            throw new NotImplementedException();
        }

        public static void Link(Access access, DocumentLong docLong)
        {
            throw new NotImplementedException();
        }

        public static void MoveSpecial(Access access, Guid userId, DocumentLong docLong, ItemRelation oldRelation, VersionRequest verRequest)
        {
            throw new NotImplementedException();
        }

        public static void MoveSpecial(Access access, DocumentLong docLong, Object.Entity origOwnerEntity, FolderShort sourceFolder)
        {
            throw new NotImplementedException();
        }

        public static IList<DocumentLong> LoadAllCheckedOut(Access access, Guid userId)
        {
            throw new NotImplementedException();
        }

        public static Document CheckOut(Access access, Guid userId, Guid binaryFileId, Document document)
        {
            throw new NotImplementedException();
        }

        public static void Rename(Access access, Guid userId, Guid documentId, string newName)
        {
            throw new NotImplementedException();
        }

        public static void Delete(Access access, Guid userId, Guid documentId, Guid folderId)
        {
            throw new NotImplementedException();
        }

        public static void Move(Access access, Guid userId, Guid documentId, Guid srcFolderId, Guid dstFolderId)
        {
            throw new NotImplementedException();
        }

        /// <summary>Stores the new version, releases the check-out and returns the id of the version.</summary>
        public static Guid CheckIn(Access access, Guid userId, VersionRequest versionRequest)
        {
            throw new NotImplementedException();
        }

        public static void UndoCheckOut(Access access, Guid userId, Guid documentId)
        {
            throw new NotImplementedException();
        }

        public static void Update(Access access, Document document)
        {
            throw new NotImplementedException();
        }
    }
}
