/*
 * Reads document categories and mirrors the document folders into them. SyncFolder opens its own
 * Access and loads every folder. For each one it saves a category with the folder's id, name and
 * parent, checking for cancellation before each save and reporting progress after it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>Data access for document categories.</summary>
    public static class DocumentCategoryOps
    {
        public static IList<DocumentCategory> ReadAll(Access access)
        {
            return EntityDao<DocumentCategory>.LoadWhere(access, "ORDER BY Name");
        }

        /// <summary>Brings the document categories in line with the document folders: one category per folder, same id, name and parent.</summary>
        public static void SyncFolder(IProgress<AsyncRequestProgress> progress, CancellationToken cancellationToken)
        {
            using (Access access = Access.NewAccess())
            {
                IList<Folder> folders = EntityDao<Folder>.LoadAll(access);
                for (int i = 0; i < folders.Count; i++)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    EntityDao<DocumentCategory>.Save(access, new DocumentCategory { Id = folders[i].Id, Name = folders[i].Name, ParentId = folders[i].ParentId });
                    // Whole percent of folders done: 3 folders report 33, 66, then 100. With no
                    // folders the loop never runs, so nothing is divided by zero.
                    progress.Report(new AsyncRequestProgress(100 * (i + 1) / folders.Count, folders[i].Name));
                }
            }
        }
    }
}
