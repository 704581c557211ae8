/*
 * Document operations carried out for a user: reading a given version, inserting with a
 * VersionRequest, linking, moving, renaming, deleting and updating. It also covers the check-out,
 * check-in and undo cycle. Most members take the acting user's Guid first; Contains and Load do
 * not. File transfers report through the OnProgress event.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Document;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IDocumentDB
    {
        DocumentLong Read(Guid userId, Guid documentId, Guid versionId);
        DocumentLong Insert(Guid userId, DocumentLong documentLong, VersionRequest verRequest);
        void Link(Guid userId, DocumentLong docLong);
        /// <summary>
        /// The two MoveSpecial overloads differ in their inputs and results. This one takes the old
        /// ItemRelation and a VersionRequest and returns a DocumentLong. The other takes the
        /// original owner entity and the source FolderShort and returns nothing.
        /// </summary>
        DocumentLong MoveSpecial(Guid userId, DocumentLong docLong, ItemRelation oldRelation, VersionRequest verRequest);
        void MoveSpecial(Guid userId, DocumentLong docLong, Object.Entity origOwnerEntity, FolderShort sourceFolder);
        bool Contains(ItemRelation itemRelation);
        Document.Document Load(Guid documentId);
        IList<DocumentLong> LoadAllCheckedOut(Guid userId);
        Document.Document CheckOut(Guid userId, Document.Document document, Guid versionId);
        void Rename(Guid userId, Guid documentId, string newName);
        void Delete(Guid userId, Guid documentId, Guid folderId);
        void Move(Guid userId, Guid documentId, Guid srcFolderId, Guid dstFolderId);
        /// <summary>
        /// CheckIn takes only a VersionRequest besides the user and returns a Guid.
        /// </summary>
        Guid CheckIn(Guid userId, VersionRequest versionRequest);
        void UndoCheckOut(Guid userId, Guid documentId);
        void Update(Guid userId, Document.Document document);

        /// <summary>
        /// Handlers attached here receive FileTransferEventArgs during file transfers.
        /// </summary>
        event EventHandler<FileTransferEventArgs> OnProgress;
        void CancelFileUpload();
    }
}
