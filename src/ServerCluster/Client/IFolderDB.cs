/*
 * Folders tied to an entity: all folders and the root folder of an entity, child folders by parent
 * id, and the documents of an entity or of one folder. Rename and Move act on a folder id alone,
 * while Insert and Delete also take the owning entity.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Document;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IFolderDB
    {
        IList<Folder> ReadAll(Object.Entity entity);
        FolderShort FolderRoot(Object.Entity entity);
        IList<FolderShort> FoldersFromParentId(Guid parentId);
        IList<DocumentMid> DocumentsFromEntity(Object.Entity entity);
        IList<Document.Document> DocumentsFromFolderId(Guid folderId);
        Guid Insert(Folder folder, Object.Entity entity);
        void Rename(Guid folderId, string newName);
        void Move(Guid folderId, Guid parentId);
        void Delete(Guid folderId, Object.Entity entity);
    }
}
