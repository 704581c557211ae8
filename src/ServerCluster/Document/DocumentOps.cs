using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>
    /// Data access for documents: life cycle, check-out and check-in. A document lies in a folder of its owner
    /// entity and is related (ItemRelation) to the entities it belongs to; its content is in its versions.
    /// </summary>
    public static class DocumentOps
    {
        /// <summary>The document with the given version (empty: the latest).</summary>
        public static DocumentLong Read(Access access, Guid userId, Guid documentId, Guid versionId)
        {
            DocumentLong document = Long(access, Read(access, documentId));
            document.BinaryFileId = EntityDao<Version>.Read(access, versionId == Guid.Empty ? document.LatestVersionId : versionId).BinaryFileId;
            return document;
        }

        public static Document Read(Access access, Guid documentId)
        {
            return EntityDao<Document>.Read(access, documentId);
        }

        /// <summary>Stores the document (in the root folder of its entity unless a folder is given) with its first version.</summary>
        public static DocumentLong Insert(Access access, Guid userId, DocumentLong documentLong, VersionRequest verRequest)
        {
            if (documentLong.FolderId == Guid.Empty)
            {
                documentLong.FolderId = FolderOps.FolderRoot(access, documentLong.Entity).Id;
            }
            EntityDao<Document>.Insert(access, documentLong);
            AddVersion(access, documentLong, verRequest.BinaryFileId);
            Link(access, documentLong);
            return Read(access, userId, documentLong.Id, Guid.Empty);
        }

        /// <summary>Relates the document to its entity.</summary>
        public static void Link(Access access, DocumentLong docLong)
        {
            ItemRelationOps.Insert(access, new ItemRelation
            {
                LeftType = docLong.Entity.Type, LeftId = docLong.Entity.Id, RightType = ItemType.Document, RightId = docLong.Id
            });
        }

        /// <summary>Moves the document from the entity of the old relation to its entity, with a new version when one is given.</summary>
        public static void MoveSpecial(Access access, Guid userId, DocumentLong docLong, ItemRelation oldRelation, VersionRequest verRequest)
        {
            Document document = Relink(access, docLong, new Object.Entity(oldRelation.LeftType, oldRelation.LeftId));
            if (verRequest != null && verRequest.BinaryFileId != Guid.Empty)
            {
                AddVersion(access, document, verRequest.BinaryFileId);
            }
        }

        /// <summary>Moves the document from its original owner entity to its entity.</summary>
        public static void MoveSpecial(Access access, DocumentLong docLong, Object.Entity origOwnerEntity, FolderShort sourceFolder)
        {
            Relink(access, docLong, origOwnerEntity);
        }

        public static IList<DocumentLong> LoadAllCheckedOut(Access access, Guid userId)
        {
            return EntityDao<Document>.LoadWhere(access, "CheckedOutUserId = @UserId ORDER BY Name", new Parameters { { "@UserId", userId } })
                .Select(d => Long(access, d)).ToList();
        }

        /// <summary>Checks the document out to the user, who works on the given copy of its latest version.</summary>
        public static Document CheckOut(Access access, Guid userId, Guid binaryFileId, Document document)
        {
            Document stored = Read(access, document.Id);
            if (stored.CheckedOutUserId != Guid.Empty && stored.CheckedOutUserId != userId)
            {
                throw new InvalidOperationException("The document '" + stored.Name + "' is checked out by another user.");
            }
            stored.CheckedOutUserId = userId;
            stored.CheckOutBinaryFileId = binaryFileId;
            EntityDao<Document>.Update(access, stored);
            return stored;
        }

        public static void Rename(Access access, Guid userId, Guid documentId, string newName)
        {
            ItemOps.Change<Document>(access, documentId, d => d.Name = newName);
        }

        public static void Delete(Access access, Guid userId, Guid documentId, Guid folderId)
        {
            Delete(access, new[] { documentId });
        }

        /// <summary>Deletes the documents with their versions and relations.</summary>
        public static void Delete(Access access, Guid[] documentIds)
        {
            var ids = new Parameters { { "@Ids", documentIds } };
            EntityDao<Version>.DeleteWhere(access, "DocumentId = ANY(@Ids)", ids);
            EntityDao<ItemRelation>.DeleteWhere(access, "RightType = " + (int)ItemType.Document + " AND RightId = ANY(@Ids)", ids);
            EntityDao<Document>.DeleteWhere(access, "Id = ANY(@Ids)", ids);
        }

        public static void Move(Access access, Guid userId, Guid documentId, Guid srcFolderId, Guid dstFolderId)
        {
            ItemOps.Change<Document>(access, documentId, d => d.FolderId = dstFolderId);
        }

        /// <summary>Stores the new version, releases the check-out and returns the id of the version.</summary>
        public static Guid CheckIn(Access access, Guid userId, VersionRequest versionRequest)
        {
            return AddVersion(access, CheckedOut(access, userId, versionRequest.DocumentId), versionRequest.BinaryFileId);
        }

        public static void UndoCheckOut(Access access, Guid userId, Guid documentId)
        {
            Release(access, CheckedOut(access, userId, documentId));
        }

        public static void Update(Access access, Document document)
        {
            EntityDao<Document>.Update(access, document);
        }

        private static DocumentLong Long(Access access, Document document)
        {
            var documentLong = ItemOps.As<DocumentLong>(document);
            Folder folder = EntityDao<Folder>.Read(access, document.FolderId);
            documentLong.Entity = new Object.Entity(folder.OwnerType, folder.OwnerId);
            return documentLong;
        }

        private static Guid AddVersion(Access access, Document document, Guid binaryFileId)
        {
            var version = new Version
            {
                DocumentId = document.Id,
                BinaryFileId = binaryFileId,
                Number = EntityDao<Version>.Count(access, "DocumentId = @Id", new Parameters { { "@Id", document.Id } }) + 1
            };
            document.LatestVersionId = EntityDao<Version>.Insert(access, version);
            Release(access, document);
            return version.Id;
        }

        private static Document CheckedOut(Access access, Guid userId, Guid documentId)
        {
            Document document = Read(access, documentId);
            if (document.CheckedOutUserId != userId)
            {
                throw new InvalidOperationException("The document '" + document.Name + "' is not checked out by the user.");
            }
            return document;
        }

        private static void Release(Access access, Document document)
        {
            document.CheckedOutUserId = Guid.Empty;
            document.CheckOutBinaryFileId = Guid.Empty;
            EntityDao<Document>.Update(access, document);
        }

        /// <summary>Moves the document from the old entity to its entity: into the given folder when it is one of the entity's, else into the entity's root folder.</summary>
        private static Document Relink(Access access, DocumentLong docLong, Object.Entity oldEntity)
        {
            ItemRelationOps.Delete(access, oldEntity.Type, oldEntity.Id, ItemType.Document, docLong.Id);
            Link(access, docLong);
            Folder folder = EntityDao<Folder>.Read(access, docLong.FolderId);
            bool ownFolder = folder != null && folder.OwnerType == docLong.Entity.Type && folder.OwnerId == docLong.Entity.Id;
            Guid folderId = ownFolder ? folder.Id : FolderOps.FolderRoot(access, docLong.Entity).Id;
            return ItemOps.Change<Document>(access, docLong.Id, d => d.FolderId = folderId);
        }
    }
}
