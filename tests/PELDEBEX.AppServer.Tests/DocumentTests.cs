/*
 * Exercises the document side of the server against the shared fixture context: chunked file
 * transfer, folders with document check-out, check-in and versions, scans, e-mails, bulk e-mails
 * and their category filter, calendar items, and category sync headers. Each test creates its own
 * users and entities with new Guids and checks its results through the same facades, so most
 * assertions only look at rows the test itself stored. File bytes always travel through the Upload
 * and Download helpers, which move the fixed Content buffer in 16-byte steps over the files proxy.
 * The document test instead hands the context's unwrapped transfer server to DocumentDB.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.BinaryFile.Delegate;
using PELDEBEX.ServerCluster.Calendar;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.CustomException;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Document;
using PELDEBEX.ServerCluster.Email;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.ServerCluster.Scan;
using PELDEBEX.Utils.Common;
using PELDEBEX.Utils.ObjectPool;
using Spring.Context;
using Xunit;
using Module = PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.AppServer.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection run one after another rather than in parallel, and each
    /// gets the collection's ServerFixture through its constructor.
    /// </summary>
    [Collection("Server")]
    public class DocumentTests
    {
        /// <summary>
        /// These are 39 UTF-8 bytes, so Upload and Download each take three steps of 16, 16 and 7
        /// bytes. The same length is checked against the size reported when the file is opened for
        /// reading.
        /// </summary>
        private static readonly byte[] Content = Encoding.UTF8.GetBytes("uploaded in chunks, read back in chunks");

        private readonly IApplicationContext context;
        /// <summary>
        /// This proxy wraps the context's FileTransferServer, and every upload, download, duplicate
        /// and archive call in this class goes through it.
        /// </summary>
        private readonly IFileTransferServer files;

        public DocumentTests(ServerFixture fixture)
        {
            context = fixture.Context;
            files = new FileServerProxy(context.GetObject<IFileTransferServer>("FileTransferServer"));
        }

        [Fact]
        public void FileTransferStoresDuplicatesDownloadsAndArchivesFiles()
        {
            // An upload is closed into a stored file whose Guid is then duplicated. Only the copy
            // is read back, so the assertions show that the duplicate keeps the bytes, the size
            // and the original file name.
            Guid copy = files.Duplicate(files.CloseWriteFile(Upload("offer.txt")));

            Assert.Equal(Content, Download(files.OpenReadFile(copy, out long size, out string name)));
            Assert.Equal(Content.Length, size);
            Assert.Equal("offer.txt", name);

            // A temp file is identified by a string rather than a Guid, and it is packed into an
            // archive before it is removed.
            string temp = files.CloseWriteTempFile(Upload("notes.txt"));
            string archive = files.CompressFiles(new[] { temp });
            // Closing a read handle with true is expected to remove the file, which the
            // FileNotFoundException on the next open confirms. Decompressing the archive must then
            // bring back the same bytes under the same temp name.
            files.CloseReadFile(files.OpenReadFile(temp, out _), true);
            Assert.Throws<FileNotFoundException>(() => files.OpenReadFile(temp, out _));
            files.DecompressFiles(archive);
            Assert.Equal(Content, Download(files.OpenReadFile(temp, out _)));
        }

        [Fact]
        public void FolderKeepsDocumentsThroughCheckOutCheckInAndVersions()
        {
            var entity = new Entity(EntityType.Contact, Guid.NewGuid());
            var folders = new FolderDB();
            // DocumentDB gets the raw transfer server from the context, not the proxy field, while
            // the binary file itself is still uploaded through the proxy.
            var documents = new DocumentDB(context.GetObject<IFileTransferServer>("FileTransferServer"));
            var user = Guid.NewGuid();
            // A new contact entity starts with only its root folder, so this folder is the root's
            // single child when checked further down.
            Guid folderId = folders.Insert(new Folder { Name = "Offers" }, entity);

            // Inserting the document together with a stored binary file creates its first version.
            DocumentLong document = documents.Insert(user, new DocumentLong { Name = "offer.txt", FolderId = folderId, Entity = entity },
                new VersionRequest { BinaryFileId = files.CloseWriteFile(Upload("offer.txt")) });
            Document checkedOut = documents.CheckOut(user, document, Guid.Empty);
            // While one user holds the check-out, another user's check-out fails with
            // TransactionException.
            Assert.Throws<TransactionException>(() => documents.CheckOut(Guid.NewGuid(), document, Guid.Empty));
            // Checking in the binary file handed out by the check-out adds version 2 and ends the
            // check-out, which the empty LoadAllCheckedOut result confirms.
            Guid versionId = documents.CheckIn(user, new VersionRequest { DocumentId = document.Id, BinaryFileId = checkedOut.CheckOutBinaryFileId });

            Assert.Equal(folderId, folders.FoldersFromParentId(folders.FolderRoot(entity).Id).Single().Id);
            Guid subId = folders.Insert(new Folder { Name = "Old offers", ParentId = folderId }, entity);
            // The subfolder's parent is the folder itself, so moving the folder under it is
            // rejected with InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => folders.Move(folderId, subId));
            // Versions come back numbered in order: 1 from the insert and 2 from the check-in.
            Assert.Equal(new[] { 1, 2 }, new VersionDB().GetAllVersions(document.Id).Select(v => v.Number));
            Assert.Equal(versionId, documents.Load(document.Id).LatestVersionId);
            Assert.Equal(Guid.Empty, documents.Load(document.Id).TaskId);
            // Reading the document returns the checked-in binary file, the same one the check-out
            // handed out.
            Assert.Equal(checkedOut.CheckOutBinaryFileId, documents.Read(user, document.Id, Guid.Empty).BinaryFileId);
            Assert.Empty(documents.LoadAllCheckedOut(user));
            Assert.Equal(document.Id, folders.DocumentsFromEntity(entity).Single().Id);

            // Folders are also listed as document categories: after one sync cycle started with
            // BeginSync and finished with EndRequest, ReadAll includes the new folder's Id and
            // name.
            var categories = new DocumentCategoryDB(context.GetObject<IAsyncRequestCache>());
            categories.EndRequest(categories.BeginSync());
            Assert.Contains(categories.ReadAll(), c => c.Id == folderId && c.Name == "Offers");

            // Deleting the folder also takes its documents out of the entity's document list.
            folders.Delete(folderId, entity);
            Assert.Empty(folders.DocumentsFromEntity(entity));
        }

        [Fact]
        public void ScanIsStoredForItsUsersAndMarkedRead()
        {
            var scans = new ScanDB();
            var user = Guid.NewGuid();
            var from = Guid.NewGuid();
            DateTime time = DateTime.Now;

            // The scan is stored with one incoming marker for user. That user is neither the from
            // nor the to contact, yet both the user query and the contact query below find the
            // scan.
            Guid id = scans.Insert(new ScanLong { FromContactId = from, ToContactId = Guid.NewGuid(), Time = time },
                new[] { new ItemNew { UserId = user, Direction = ItemDirection.Incoming } });
            // This marks the scan read, which the IsRead check below confirms.
            scans.UpdateStatus(id);

            Assert.Equal(id, scans.ReadAll(user, DateTime.UtcNow.AddMinutes(-1)).Single().Id);
            // The contact query passes Guid.Empty as the second id, a window of one hour on either
            // side of the stored time, and ScanType.All.
            Assert.Equal(id, scans.ReadAll(from, Guid.Empty, time.AddHours(-1), time.AddHours(1), ScanType.All).Single().Id);
            Assert.True(scans.Read(id).IsRead);
        }

        [Fact]
        public void EmailIsReadUpdatedAndDroppedFromSync()
        {
            var emails = new EmailDB(context.GetObject<IEmailSyncHeaderService>());
            var user = Guid.NewGuid();
            var email = new Email { UserId = user, Direction = ItemDirection.Outgoing, SentOn = DateTime.Now, Sender = "me@example.com" };
            var marker = new ItemNew { UserId = user, ItemType = ItemType.Email, Direction = ItemDirection.Outgoing };
            // The e-mail and its marker are written directly through EntityDao inside one Access
            // scope. The marker's ItemId is set only after the e-mail insert, from the Id the
            // e-mail has at that point.
            using (var access = Access.NewAccess())
            {
                EntityDao<Email>.Insert(access, email);
                marker.ItemId = email.Id;
                EntityDao<ItemNew>.Insert(access, marker);
            }
            // This time is taken after the inserts and set one second back. The sync-header query
            // since this time is expected to include the e-mail changed by the Update below.
            DateTime before = DateTime.UtcNow.AddSeconds(-1);

            email.Recipients = "you@example.com";
            // Update receives the marker as well as the changed e-mail, and the new recipient is
            // read back on the next line.
            emails.Update(email, marker);

            Assert.Equal("you@example.com", emails.Read(email.Id).Recipients);
            Assert.Equal(email.Id, emails.LoadAllEmailSyncHeaders(user, before).Single().Id);
            Assert.Contains(email.Id, emails.ReadAllUnreplied(user, email.SentOn.AddMinutes(-1)));
            // The recipient address written by the update is the one the unknown-address query is
            // asked about.
            Assert.Equal(email.Id, emails.ReadAllUnknownByEmailAddress(user, "you@example.com").Single().Id);
            // After the e-mail is dropped from sync, asking for headers by its Id returns nothing.
            emails.DeleteEmailFromSync(email.Id, user);
            Assert.Empty(emails.LoadAllEmailSyncHeaders(user, new List<Guid> { email.Id }));
        }

        [Fact]
        public void BulkEmailSummarizesItsSentMessagesPerStatus()
        {
            var bulkEmail = new BulkEmail { UserId = Guid.NewGuid() };
            using (var access = Access.NewAccess())
            {
                EntityDao<BulkEmail>.Insert(access, bulkEmail);
                // Three Sent messages and one Failed give a count of 4 and a Sent share of 3 / 4 =
                // 0.75.
                foreach (var status in new[] { "Sent", "Sent", "Sent", "Failed" })
                {
                    EntityDao<BulkEmailSent>.Insert(access, new BulkEmailSent { BulkEmailId = bulkEmail.Id, Status = status });
                }
            }
            var bulkEmails = new BulkEmailDB();

            Assert.Equal(4, bulkEmails.GetBulkEmailMessageCount(bulkEmail.Id));
            Assert.Equal(0.75, bulkEmails.GetBulkEmailStatusSummary(bulkEmail.Id)["Sent"]);
            // The summary without an Id spans every stored bulk e-mail, so only the presence of
            // the Failed key is checked, not its value.
            Assert.True(bulkEmails.GetBulkEmailStatusSummary().ContainsKey("Failed"));
            Assert.Equal(bulkEmail.Id, bulkEmails.LoadAllByUserId(bulkEmail.UserId).Single().Id);
        }

        [Fact]
        public void BulkEmailsOfACategoryRecursiveAreItsOwnAndThoseOfItsSubCategories()
        {
            var categories = new CategoryDB(context.GetObject<PELDEBEX.ServerCluster.Client.ICategoryService>(), context.GetObject<ICategorySyncHeaderService>());
            // Top sits under the root category and Sub under Top, which gives a two-level chain.
            var top = categories.Insert(new Module.CategoryLong { Category = new Module.Category { ParentId = categories.CategoryRoot().Id, Name = "Top" } });
            var sub = categories.Insert(new Module.CategoryLong { Category = new Module.Category { ParentId = top, Name = "Sub" } });
            var own = new BulkEmail { CategoryId = top };
            var below = new BulkEmail { CategoryId = sub };
            using (var access = Access.NewAccess())
            {
                EntityDao<BulkEmail>.Insert(access, own);
                EntityDao<BulkEmail>.Insert(access, below);
            }
            var db = new BulkEmailDB();

            // Both sides are sorted, so the recursive load may return the two bulk e-mails in any
            // order. Without recursion, only the bulk e-mail filed directly under Top comes back.
            Assert.Equal(new[] { own.Id, below.Id }.OrderBy(i => i), db.LoadAllByCategoryId(top, true).Select(b => b.Id).OrderBy(i => i));
            Assert.Equal(new[] { own.Id }, db.LoadAllByCategoryId(top, false).Select(b => b.Id));
        }

        [Fact]
        public void CalendarItemLivesThroughCrudPrivacyAndAvailability()
        {
            var calendar = new CalendarDB(context.GetObject<ICalendarService>(), context.GetObject<ICalendarSyncHeaderService>());
            var owner = Guid.NewGuid();
            var subscriber = Guid.NewGuid();
            // A fixed start makes the availability windows below exact; the item runs from start
            // to one hour later.
            var start = new DateTime(2030, 1, 7, 9, 0, 0);

            CalendarLong item = calendar.Insert(new CalendarLong { OwnerId = owner, Subject = "Review", StartTime = start, EndTime = start.AddHours(1) },
                new ItemNew { UserId = owner });
            item.Subject = "Contract review";
            calendar.Update(item);
            // Sharing lets the subscriber read the owner's items, while a new unrelated user still
            // gets none.
            calendar.ShareCalendar(owner, subscriber);

            Assert.Equal("Contract review", calendar.Read(item.Id).Subject);
            Assert.Single(calendar.ReadAll(subscriber, owner));
            Assert.Empty(calendar.ReadAll(Guid.NewGuid(), owner));
            // Once the item is marked private, it disappears from the subscriber's view.
            calendar.SetPrivacyStatus(owner, item.Id, true);
            Assert.Empty(calendar.ReadAll(subscriber, owner));
            // The private item still shows in the owner's availability. A window from one hour
            // before to two hours after covers it, but a window starting exactly at its end time
            // returns nothing, so an item ending at the window's start is not counted.
            Assert.Equal(start, calendar.GetStatusFromUsers(new[] { owner }, start.AddHours(-1), start.AddHours(2))[owner].Single().StartTime);
            Assert.Empty(calendar.GetStatusFromUsers(new[] { owner }, start.AddHours(1), start.AddHours(2))[owner]);

            calendar.Delete(item.Id);
            Assert.Null(calendar.Read(item.Id));
            // After deletion the item reads as null, while its sync header can still be fetched
            // and is flagged IsRemoved.
            Assert.True(calendar.LoadAllCalendarSyncHeaders(owner, new List<Guid> { item.Id }).Single().IsRemoved);
        }

        [Fact]
        public void CategorySyncHeadersCoverOwnedAndSharedCategoriesChangedSince()
        {
            var categories = new CategoryDB(context.GetObject<ICategoryService>(), context.GetObject<ICategorySyncHeaderService>());
            var owner = Guid.NewGuid();
            var subscriber = Guid.NewGuid();
            // This time is set one second back, so the category inserted next counts as changed
            // since then.
            DateTime before = DateTime.Now.AddSeconds(-1);

            // SharedToUsers uses a collection initializer without new, which adds subscriber to
            // the list the CategoryLong already holds.
            Guid id = categories.Insert(new Module.CategoryLong { Category = new Module.Category { Name = "Partners", OwnerId = owner }, SharedToUsers = { subscriber } });

            Assert.Equal(id, categories.LoadAllCategorySyncHeaders(subscriber, before).Single().Id);
            // A since-time one minute in the future leaves nothing to report to the owner.
            Assert.Empty(categories.LoadAllCategorySyncHeaders(owner, DateTime.Now.AddMinutes(1)));
            // Asked for by Id, the owner's header carries the OwnerId given on insert.
            Assert.Equal(owner, categories.LoadAllCategorySyncHeaders(owner, new List<Guid> { id }).Single().OwnerId);
        }

        /// <summary>
        /// Opens a write file, writes Content in 16-byte slices at offset + chunk, and returns the
        /// write id for the caller to close as a stored or temp file. For the 39-byte Content, the
        /// loop writes at offset, offset + 16 and offset + 32, and the last slice is 7 bytes long.
        /// </summary>
        private string Upload(string fileName)
        {
            // The server returns the starting offset, and every chunk position is computed
            // relative to it.
            string fileId = files.OpenWriteFile(new TransferFileInfo { FileName = fileName, FileSize = Content.Length }, out long offset);
            for (int chunk = 0; chunk < Content.Length; chunk += 16)
            {
                byte[] data = Content.Skip(chunk).Take(16).ToArray();
                files.WriteChunk(fileId, new DataObj(data, data.Length), offset + chunk, data.Length);
            }
            return fileId;
        }

        /// <summary>
        /// Reads an open file in requests of 16 bytes until the server reports completion, then
        /// closes it with false. This differs from the close with true that the first test expects
        /// to remove the file.
        /// </summary>
        private byte[] Download(string fileId)
        {
            var result = new List<byte>();
            bool isComplete;
            do
            {
                // The next read position is the number of bytes collected so far, so each step
                // continues where the previous one ended.
                DataObj chunk = files.ReadChunk(fileId, result.Count, 16, out isComplete, out int readBytes);
                // Only readBytes bytes are kept; anything else in the returned buffer is
                // discarded.
                result.AddRange(chunk.Data.Take(readBytes));
            }
            while (!isComplete);
            files.CloseReadFile(fileId, false);
            return result.ToArray();
        }
    }
}
