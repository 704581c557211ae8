using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.Application.ItemsImpl;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Outlook.SyncHeader;
using Xunit;

namespace PELDEBEX.AppServer.Tests
{
    [Collection("Server")]
    public class SyncTests
    {
        private readonly ServerFixture _fixture;

        public SyncTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>The facade of that name, built like the start builds it, on the service of the context.</summary>
        private dynamic Facade(string name)
        {
            var type = typeof(OutlookCalendarExclusionDB).Assembly.GetTypes().Single(t => t.Name == name + "DB");
            return Activator.CreateInstance(type, _fixture.Context.GetObject(name + "Service"));
        }

        private static dynamic Item(string name, Guid ownerId)
        {
            dynamic item = Activator.CreateInstance(typeof(OutlookHeaderPair).Assembly.GetType("PELDEBEX.ServerCluster.Outlook.SyncHeader." + name));
            item.OwnerId = ownerId;
            return item;
        }

        [Theory]
        [InlineData("OutlookCalendarHeaderPair")]
        [InlineData("OutlookCategoryHeaderPair")]
        [InlineData("OutlookContactHeaderPair")]
        [InlineData("OutlookEmailHeaderPair")]
        public void HeaderPairsAreStoredCountedMovedAndDeletedByOwner(string name)
        {
            var db = Facade(name);
            var ownerId = Guid.NewGuid();
            var pairs = Enumerable.Range(1, 2).Select(i =>
            {
                var pair = Item(name, ownerId);
                pair.InfoFloId = Guid.NewGuid();
                pair.EntryId = "entry" + i;
                pair.StoreId = "store";
                pair.FolderId = "folder" + i;
                return pair;
            }).ToList();
            foreach (var pair in pairs)
            {
                if (name.Contains("Contact") || name.Contains("Email"))
                {
                    db.SaveOrUpdate(pair, false, false);
                }
                else
                {
                    var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(((object)pair).GetType()));
                    list.Add(pair);
                    db.Update(list, null, null);
                }
            }

            db.UpdateStoreIds(ownerId, new Dictionary<string, string> { { "store", "store2" } });
            db.UpdateFolderIds(ownerId, new List<(string, string, string, string)> { ("store2", "store3", "folder1", "folder9") });

            Assert.Equal(2, (int)db.Count(ownerId));
            Assert.Equal(0, (int)db.Count(Guid.NewGuid()));
            IList<(string FolderId, string StoreId)> folders = db.LoadAllDistinctFolderIds(ownerId);
            Assert.Equal(new[] { ("folder2", "store2"), ("folder9", "store3") }, folders.OrderBy(f => f.FolderId));
            db.Delete((Guid)pairs[0].Id);
            Assert.Equal(1, (int)db.Count(ownerId));
            Assert.Equal("folder2", (string)db.Get((Guid)pairs[1].Id).FolderId);
        }

        [Fact]
        public void SaveOrUpdateReplacesDuplicatesAndNamesTheInfoFloItemsToRemove()
        {
            var db = new OutlookEmailHeaderPairDB(_fixture.Context.GetObject<IOutlookEmailHeaderPairService>("OutlookEmailHeaderPairService"));
            var ownerId = Guid.NewGuid();
            var first = new OutlookEmailHeaderPair { OwnerId = ownerId, InfoFloId = Guid.NewGuid(), EntryId = "e", StoreId = "s" };
            var duplicate = new OutlookEmailHeaderPair { OwnerId = ownerId, InfoFloId = Guid.NewGuid(), EntryId = "e", StoreId = "s", IsSuccess = true };
            var unsent = new OutlookEmailHeaderPair { OwnerId = ownerId, InfoFloId = Guid.NewGuid(), EntryId = "u", StoreId = "s" };
            db.SaveOrUpdate(first, false, false);
            db.SaveOrUpdate(unsent, false, false);

            var replaced = db.SaveOrUpdate(duplicate, false, false);
            var infoFloRemoved = db.SaveOrUpdate(new OutlookEmailHeaderPair { OwnerId = ownerId, InfoFloId = unsent.InfoFloId }, true, false);
            var successes = db.LoadAllSuccessHeaderPairs(ownerId);
            var outlookRemoved = db.SaveOrUpdate(new OutlookEmailHeaderPair { OwnerId = ownerId, EntryId = "e", StoreId = "s" }, false, true);

            Assert.Equal(duplicate.Id, replaced.SaveList.Single().Id);
            Assert.Equal(new[] { first.InfoFloId }, replaced.RemoveInfoFloIdList);
            Assert.Empty(infoFloRemoved.SaveList);
            Assert.Empty(infoFloRemoved.RemoveInfoFloIdList);
            Assert.Equal(duplicate.Id, successes.Single().Id);
            Assert.Equal(new[] { duplicate.InfoFloId }, outlookRemoved.RemoveInfoFloIdList);
            Assert.Equal(0, db.Count(ownerId));
            Assert.Throws<NotSupportedException>(() => db.Update(null, null, null));
        }

        [Theory]
        [InlineData("OutlookCalendarExclusion")]
        [InlineData("OutlookCalendarOutlookExclusion")]
        [InlineData("OutlookCategoryExclusion")]
        [InlineData("OutlookCategoryOutlookExclusion")]
        [InlineData("OutlookContactExclusion")]
        [InlineData("OutlookContactOutlookExclusion")]
        [InlineData("OutlookEmailExclusion")]
        [InlineData("OutlookEmailOutlookExclusion")]
        public void ExclusionsAreLoadedCountedAndDeletedByOwner(string name)
        {
            var db = Facade(name);
            var ownerId = Guid.NewGuid();
            var kept = Item(name, ownerId);
            var removed = Item(name, ownerId);
            dynamic service = _fixture.Context.GetObject(name + "Service");
            service.Save(kept);
            service.Save(removed);
            service.Save(Item(name, Guid.NewGuid()));

            db.Delete((Guid)removed.Id);

            Assert.Equal(1, (int)db.Count(ownerId));
            Assert.Equal((Guid)kept.Id, (Guid)((IEnumerable<dynamic>)db.LoadAll(ownerId)).Single().Id);
        }
    }
}
