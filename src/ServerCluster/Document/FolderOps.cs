using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>Data access for the document folders of entities.</summary>
    public static class FolderOps
    {
        public static IList<Folder> ReadAll(Access access, Object.Entity entity)
        {
            throw new NotImplementedException();
        }

        /// <summary>The root folder of the entity.</summary>
        public static FolderShort FolderRoot(Access access, Object.Entity entity)
        {
            throw new NotImplementedException();
        }

        public static IList<FolderShort> FoldersFromParentId(Access access, Guid parentId)
        {
            throw new NotImplementedException();
        }

        public static IList<DocumentMid> DocumentsFromEntity(Access access, Object.Entity entity)
        {
            throw new NotImplementedException();
        }

        public static IList<Document> DocumentsFromFolderId(Access access, Guid folderId)
        {
            throw new NotImplementedException();
        }

        public static Guid Insert(Access access, Folder folder, Object.Entity entity)
        {
            throw new NotImplementedException();
        }

        public static void Rename(Access access, Guid folderId, string newName)
        {
            throw new NotImplementedException();
        }

        public static void Move(Access access, Guid folderId, Guid parentId)
        {
            throw new NotImplementedException();
        }

        public static void Delete(Access access, Guid folderId, Object.Entity entity)
        {
            throw new NotImplementedException();
        }
    }
}
