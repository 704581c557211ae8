/*
 * Keeps each entity's document folders as a tree linked by ParentId. The tree hangs below one root
 * folder whose ParentId is empty, and FolderRoot creates that root the first time it is needed.
 * Insert uses FolderRoot to place folders that have no parent. Move walks up the ancestor chain to
 * reject cycles. Delete collects a whole subtree from the entity's folders, removes the documents
 * in it through DocumentOps.Delete, then deletes the folder rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>Data access for the document folders of entities: a tree below one root folder per entity.</summary>
    public static class FolderOps
    {
        private const string RootName = "Documents";

        public static IList<Folder> ReadAll(Access access, Object.Entity entity)
        {
            return EntityDao<Folder>.LoadWhere(access, "OwnerType = @OwnerType AND OwnerId = @OwnerId ORDER BY Name",
                new Parameters { { "@OwnerType", entity.Type }, { "@OwnerId", entity.Id } });
        }

        /// <summary>The root folder of the entity (created on first use).</summary>
        public static FolderShort FolderRoot(Access access, Object.Entity entity)
        {
            // The root is the entity's folder without a parent; because ReadAll sorts by name, the
            // first such folder by name is used if there are several.
            Folder root = ReadAll(access, entity).FirstOrDefault(f => f.ParentId == Guid.Empty);
            if (root == null)
            {
                // If no root exists, one is inserted during this call, so merely asking for the
                // root can write a row.
                root = new Folder { Name = RootName, OwnerType = entity.Type, OwnerId = entity.Id };
                EntityDao<Folder>.Insert(access, root);
            }
            return root;
        }

        public static IList<FolderShort> FoldersFromParentId(Access access, Guid parentId)
        {
            return EntityDao<Folder>.LoadWhere(access, "ParentId = @ParentId ORDER BY Name", new Parameters { { "@ParentId", parentId } })
                .ToList<FolderShort>();
        }

        /// <summary>The documents related to the entity.</summary>
        public static IList<DocumentMid> DocumentsFromEntity(Access access, Object.Entity entity)
        {
            return Documents(access, "Id = ANY(@Value)", ItemOps.RelatedIds(access, entity, ItemType.Document))
                .Select(ItemOps.As<DocumentMid>).ToList();
        }

        public static IList<Document> DocumentsFromFolderId(Access access, Guid folderId)
        {
            return Documents(access, "FolderId = @Value", folderId);
        }

        /// <summary>Stores the folder of the entity (below its root folder unless a parent is given).</summary>
        public static Guid Insert(Access access, Folder folder, Object.Entity entity)
        {
            folder.OwnerType = entity.Type;
            folder.OwnerId = entity.Id;
            // An unset parent places the folder directly under the entity's root, creating that
            // root if needed.
            if (folder.ParentId == Guid.Empty)
            {
                folder.ParentId = FolderRoot(access, entity).Id;
            }
            return EntityDao<Folder>.Insert(access, folder);
        }

        public static void Rename(Access access, Guid folderId, string newName)
        {
            ItemOps.Change<Folder>(access, folderId, f => f.Name = newName);
        }

        public static void Move(Access access, Guid folderId, Guid parentId)
        {
            // Climbs from the target parent to the top of the tree and stops when Read finds no
            // folder. Meeting folderId on the way means the target is the folder itself or one of
            // its descendants; for example, moving A under its child B reaches A on the second
            // step.
            for (Folder parent = EntityDao<Folder>.Read(access, parentId); parent != null; parent = EntityDao<Folder>.Read(access, parent.ParentId))
            {
                if (parent.Id == folderId)
                {
                    throw new InvalidOperationException("A folder cannot be moved below itself or one of its sub-folders.");
                }
            }
            ItemOps.Change<Folder>(access, folderId, f => f.ParentId = parentId);
        }

        /// <summary>Deletes the folder of the entity with its sub-folders, their documents and their document categories.</summary>
        public static void Delete(Access access, Guid folderId, Object.Entity entity)
        {
            IList<Folder> folders = ReadAll(access, entity);
            var ids = new List<Guid> { folderId };
            // The ids list grows while it is scanned, giving a breadth-first walk. For A→B→C, step
            // 0 adds B, step 1 adds C and step 2 adds nothing, ending the loop.
            for (int i = 0; i < ids.Count; i++)
            {
                ids.AddRange(folders.Where(f => f.ParentId == ids[i]).Select(f => f.Id));
            }
            // Documents are removed first, together with their versions and relations, and only
            // then are the folder rows deleted.
            DocumentOps.Delete(access, Documents(access, "FolderId = ANY(@Value)", ids.ToArray()).Select(d => d.Id).ToArray());
            EntityDao<Folder>.DeleteWhere(access, "Id = ANY(@Ids)", new Parameters { { "@Ids", ids.ToArray() } });
            EntityDao<DocumentCategory>.DeleteWhere(access, "Id = ANY(@Ids)", new Parameters { { "@Ids", ids.ToArray() } });
        }

        private static IList<Document> Documents(Access access, string where, object value)
        {
            return EntityDao<Document>.LoadWhere(access, where + " ORDER BY Name", new Parameters { { "@Value", value } });
        }
    }
}
