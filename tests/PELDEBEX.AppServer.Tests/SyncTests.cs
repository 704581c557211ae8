/*
 * Tests the sync facades against the fixture's database and Spring context. Header pairs,
 * exclusions and accounts are stored and read back; mail, WordPress, Microsoft 365, Google and
 * QuickBooks Online accounts are checked against local hosts started per test on fixed loopback
 * ports and disposed when it ends. Service fetches objects from the shared context, and Store
 * writes accounts straight through EntityDao. The remoting test publishes its two facades once per
 * process under a static lock, then calls them over TCP after the log-in handshake.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using Newtonsoft.Json.Linq;
using PELDEBEX.OutsideHosts;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.Application.ItemsImpl;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Outlook.SyncHeader;
using PELDEBEX.ServerCluster.Server.Config;
using PELDEBEX.ServerCluster.Sync.Integration;
using PELDEBEX.ServerCluster.Sync.Microsoft365;
using PELDEBEX.ServerCluster.Sync.QuickBooks;
using PELDEBEX.ServerCluster.Sync.WordPress;
using Xunit;

namespace PELDEBEX.AppServer.Tests
{
    /// <summary>
    /// Shares the fixture's database and context with the other server tests and does not run in
    /// parallel with them.
    /// </summary>
    [Collection("Server")]
    public class SyncTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so the publish flag must be static to last
        /// across them, and the lock keeps two tests from publishing at once.
        /// </summary>
        private static readonly object PublishLock = new object();
        private static bool _published;
        private readonly ServerFixture _fixture;

        public SyncTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>The header pairs of every kind on the same service; e-mail and contact pairs are stored through SaveOrUpdate (below).</summary>
        [Fact]
        public void HeaderPairsAreStoredCountedMovedAndDeletedByOwner()
        {
            var db = new OutlookCalendarHeaderPairDB(_fixture.Context.GetObject<IOutlookCalendarHeaderPairService>("OutlookCalendarHeaderPairService"));
            var ownerId = Guid.NewGuid();
            var pairs = Enumerable.Range(1, 2).Select(i => new OutlookCalendarHeaderPair
            {
                OwnerId = ownerId, InfoFloId = Guid.NewGuid(), EntryId = "entry" + i, StoreId = "store", FolderId = "folder" + i
            }).ToList();
            db.Update(pairs, null, null);

            // Store ids are remapped first, then the folder move matching store2 and folder1 sends
            // that pair to store3 and folder9; the other pair keeps folder2 with store2, giving
            // the tuples expected below.
            db.UpdateStoreIds(ownerId, new Dictionary<string, string> { { "store", "store2" } });
            db.UpdateFolderIds(ownerId, new List<(string, string, string, string)> { ("store2", "store3", "folder1", "folder9") });

            Assert.Equal(2, db.Count(ownerId));
            Assert.Equal(0, db.Count(Guid.NewGuid()));
            // Folder ids come back as distinct folder and store pairs, ordered by folder here for
            // a stable comparison.
            Assert.Equal(new[] { ("folder2", "store2"), ("folder9", "store3") }, db.LoadAllDistinctFolderIds(ownerId).OrderBy(f => f.FolderId));
            db.Delete(pairs[0].Id);
            Assert.Equal(1, db.Count(ownerId));
            Assert.Equal("folder2", db.Get(pairs[1].Id).FolderId);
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

            // duplicate has the same EntryId and StoreId as first, so the asserts expect it saved
            // in first's place and first's InfoFloId reported for removal.
            var replaced = db.SaveOrUpdate(duplicate, false, false);
            // With the second flag true, the pair matched by InfoFloId is removed and nothing is
            // reported, as the asserts require.
            var infoFloRemoved = db.SaveOrUpdate(new OutlookEmailHeaderPair { OwnerId = ownerId, InfoFloId = unsent.InfoFloId }, true, false);
            var successes = db.LoadAllSuccessHeaderPairs(ownerId);
            // With the third flag true, the pair matched by entry and store ids goes and its
            // InfoFloId is reported. Trace: first and unsent stored, duplicate replaces first,
            // unsent removed, duplicate removed, so the count ends at 0.
            var outlookRemoved = db.SaveOrUpdate(new OutlookEmailHeaderPair { OwnerId = ownerId, EntryId = "e", StoreId = "s" }, false, true);

            Assert.Equal(duplicate.Id, replaced.SaveList.Single().Id);
            Assert.Equal(new[] { first.InfoFloId }, replaced.RemoveInfoFloIdList);
            Assert.Empty(infoFloRemoved.SaveList);
            Assert.Empty(infoFloRemoved.RemoveInfoFloIdList);
            Assert.Equal(duplicate.Id, successes.Single().Id);
            Assert.Equal(new[] { duplicate.InfoFloId }, outlookRemoved.RemoveInfoFloIdList);
            Assert.Equal(0, db.Count(ownerId));
            // Update is refused on this facade, so e-mail pairs change only through SaveOrUpdate.
            Assert.Throws<NotSupportedException>(() => db.Update(null, null, null));
        }

        /// <summary>The eight kinds of exclusions share one service and facade code; calendar exclusions stand for them.</summary>
        [Fact]
        public void ExclusionsAreLoadedCountedAndDeletedByOwner()
        {
            var service = _fixture.Context.GetObject<IOutlookCalendarExclusionService>("OutlookCalendarExclusionService");
            var db = new OutlookCalendarExclusionDB(service);
            var ownerId = Guid.NewGuid();
            var kept = service.Save(new OutlookCalendarExclusion { OwnerId = ownerId });
            var removed = service.Save(new OutlookCalendarExclusion { OwnerId = ownerId });
            // An exclusion of another owner checks that Count and LoadAll filter by owner.
            service.Save(new OutlookCalendarExclusion { OwnerId = Guid.NewGuid() });

            db.Delete(removed.Id);

            Assert.Equal(1, db.Count(ownerId));
            Assert.Equal(kept.Id, db.LoadAll(ownerId).Single().Id);
        }

        /// <summary>
        /// Takes the object by type, or by id when one is given, since some services are fetched
        /// here under their ids.
        /// </summary>
        private T Service<T>(string id = null)
        {
            return id == null ? _fixture.Context.GetObject<T>() : _fixture.Context.GetObject<T>(id);
        }

        /// <summary>Stores an account of a kind that has no service of its own (the clients store them through AccountDB).</summary>
        private static void Store<T>(T account) where T : AccountBase
        {
            using (var access = Access.NewAccess())
            {
                EntityDao<T>.Insert(access, account);
            }
        }

        [Fact]
        public void AccountsOfAUserAreSavedWithOneDefaultAccount()
        {
            var db = new AccountDB(Service<IAccountService>("AccountService"), Service<IAccountAggregateService>());
            var ownerId = Guid.NewGuid();
            var first = new EmailAccount { OwnerId = ownerId, EmailAddress = "first@example.com", IsDefault = true };
            var second = new GoogleAccount { OwnerId = ownerId, EmailAddress = "second@example.com", IsDefault = true };
            var last = new EmailAccount { OwnerId = ownerId, EmailAddress = "last@example.com", IsDefault = true };
            // first is stored alone and default, so it is the default the second update must take
            // over.
            db.Update(new UpdateBag<AccountBase> { Added = new List<AccountBase> { first } });

            // Of the accounts marked default, the last one in the bag stays default.
            var bag = db.Update(new UpdateBag<AccountBase> { Added = new List<AccountBase> { second, last, new WordPressAccount { OwnerId = ownerId, IsDisabled = true } } });

            var accounts = db.LoadAll(ownerId, false);
            Assert.Equal(new[] { last.Id }, accounts.OfType<MailAccountBase>().Where(a => a.IsDefault).Select(a => a.Id));
            // The bag returned carries the added mail accounts with their flags as stored, not as
            // they were sent.
            Assert.Equal(new[] { false, true }, bag.Added.OfType<MailAccountBase>().Select(a => a.IsDefault));
            // The disabled WordPress account is left out unless the second argument is true: three
            // accounts without it, four with it.
            Assert.Equal(3, accounts.Count);
            Assert.Equal(4, db.LoadAll(ownerId, true).Count);
            Assert.True(db.HasAccount<GoogleAccount>());
        }

        [Fact]
        public void AccountSyncIsForcedAndCancelledWithItsProgress()
        {
            var account = Service<IEmailAccountService>().Save(new EmailAccount { OwnerId = Guid.NewGuid(), EmailAddress = "sync@example.com" });
            var db = new AccountSyncDB(Service<ISyncAccountEventTriggerService>(), Service<ISyncAccountProgressServiceFactory>());

            // ForceSync then Cancel give two progress entries, the last with id 2; only the second
            // is completed.
            db.ForceSync(account.Id);
            db.Cancel(account.Id);

            var (lastId, progress) = db.GetProgressList(account.Id, 0);
            Assert.Equal(2, lastId);
            Assert.Equal(new[] { false, true }, progress.Select(p => p.IsCompleted));
            // Asking from the last id returns nothing, so entries up to and including that id are
            // skipped.
            Assert.Empty(db.GetProgressList(account.Id, lastId).Item2);
        }

        [Fact]
        public void EmailAccountIsFoundAndItsServersAreTested()
        {
            // The host listens for SMTP on 18805 and IMAP on 18806, the ports the account below
            // names.
            using (var server = new MailServer(18805, 18806))
            {
                server.AddMailbox("ann@example.com", "secret", "Archive");
                var account = Service<IEmailAccountService>().Save(new EmailAccount
                {
                    OwnerId = Guid.NewGuid(), EmailAddress = "ann@example.com", UserName = "ann@example.com", Password = "secret",
                    SmtpServer = "127.0.0.1", SmtpPort = 18805, ImapServer = "127.0.0.1", ImapPort = 18806
                });
                var db = new EmailAccountDB(Service<IEmailAccountService>(), new MailServerUtils());

                var sent = db.TestOutgoing(account);
                var folders = db.LoadAllImapMailFolders(account);
                // The test message sent by TestOutgoing is expected in INBOX, which is why the
                // incoming test reports one message.
                var received = db.TestIncoming(account, folders.First(f => f.Name == "INBOX"));
                account.Password = "wrong";
                // The wrong password is set only on the object passed in, not saved, so only this
                // call is refused.
                var refused = db.TestIncoming(account, folders[0]);

                // Look-up by address must ignore case.
                Assert.Equal(account.Id, db.FindByEmailAddress("ANN@example.com").Id);
                Assert.True(sent.IsSuccess, sent.Message);
                Assert.Contains("Subject: Test message", server.Messages("ann@example.com", "INBOX").Single());
                // INBOX must be listed before the added Archive folder.
                Assert.Equal(new[] { "INBOX", "Archive" }, folders.Select(f => f.Name));
                Assert.True(received.IsSuccess, received.Message);
                Assert.Contains(" 1 messages", received.Message);
                Assert.False(refused.IsSuccess);
                Assert.Contains("AUTHENTICATIONFAILED", refused.Message);
            }
        }

        [Fact]
        public void WordPressAccountIsReadAndVerified()
        {
            using (var site = new WordPressHost("http://127.0.0.1:18804/"))
            {
                site.AddUser("editor", "app password", "Site Editor");
                var account = new WordPressAccount { OwnerId = Guid.NewGuid(), SiteUrl = "http://127.0.0.1:18804", UserName = "editor", Password = "app password" };
                // The account is inserted directly, and Get is then expected to return it for
                // verifying.
                Store(account);
                var db = new WordPressAccountDB(Service<IWordPressConfigService>(), Service<IAccountService>("AccountService"));

                var verified = db.Verify(db.Get());
                account.Password = "wrong";
                var refused = db.Verify(account);

                Assert.True(verified.IsValid, verified.Message);
                Assert.Equal("Signed in as Site Editor.", verified.Message);
                Assert.False(refused.IsValid);
                // The refusal message must carry the host's HTTP status.
                Assert.Contains("401", refused.Message);
            }
        }

        [Fact]
        public void Microsoft365SignInGivesATokenThatReadsTheAccount()
        {
            using (var host = new Microsoft365Host("http://127.0.0.1:18801/"))
            {
                // SignIn returns the authorization code that GetToken later exchanges for a token.
                var code = host.SignIn("bob@example.com", "Bob");
                host.AddCalendar("bob@example.com", "Calendar");
                var inbox = host.AddMailFolder("bob@example.com", "Inbox");
                host.AddMailFolder("bob@example.com", "Clients", inbox);
                var projects = Enumerable.Range(1, 10).Select(i => "Project " + i).ToList();
                // Clients sits under Inbox and ten more top-level folders are added, so
                // LoadAllEmailFolders must return nested folders and all twelve names.
                projects.ForEach(name => host.AddMailFolder("bob@example.com", name));
                var auth = new Microsoft365AuthDB(Service<IMicrosoft365AuthService>());
                var db = new Microsoft365AccountDB(Service<IMicrosoft365AccountService>(), Service<IMicrosoft365AccountInfoService>());
                var account = Service<IMicrosoft365AccountService>().Save(new Microsoft365Account { OwnerId = Guid.NewGuid(), EmailAddress = "bob@example.com" });

                var url = auth.GetAuthenticationUrl("state 1");
                var token = auth.GetToken(code);

                Assert.StartsWith("http://127.0.0.1:18801/common/oauth2/v2.0/authorize?client_id=peldebex-crm&response_type=code", url);
                // The state is form-encoded in the URL, so its space becomes a plus sign.
                Assert.Contains("state=state+1", url);
                Assert.True(db.Test(token).IsSuccess);
                Assert.Equal("Bob", db.GetUser(token).DisplayName);
                Assert.Equal("Calendar", db.LoadAllCalendarFolders(token).Single().Name);
                Assert.Equal(projects.Concat(new[] { "Inbox", "Clients" }).OrderBy(n => n), db.LoadAllEmailFolders(token).Select(f => f.Name).OrderBy(n => n));
                Assert.Equal(account.Id, db.GetAccountByEmailAddress("bob@example.com").Id);
                Assert.False(db.Test(new Microsoft365Token { AccessToken = "expired" }).IsSuccess);
                // The code has already been exchanged once, so a second exchange must fail.
                Assert.ThrowsAny<Exception>(() => auth.GetToken(code));
            }
        }

        [Fact]
        public void GoogleRefreshTokenReadsTheAccountsFolders()
        {
            using (var host = new GoogleHost("http://127.0.0.1:18802/"))
            {
                var refreshToken = host.Consent("carol@example.com");
                host.AddCalendar("carol@example.com", "Work");
                host.AddLabel("carol@example.com", "Clients");
                var db = new GoogleAccountDB(Service<IGoogleAccountService>(), Service<IGoogleAuthInfoService>(), Service<IGoogleAccountInfoService>());
                var account = Service<IGoogleAccountService>().Save(new GoogleAccount { OwnerId = Guid.NewGuid(), EmailAddress = "carol@example.com" });

                Assert.True(db.Test(refreshToken).IsSuccess);
                // A token the host does not know must give a failed test, not an exception.
                Assert.False(db.Test("revoked").IsSuccess);
                Assert.Equal("Work", db.LoadCalendarFolders(refreshToken).Single().Name);
                Assert.Equal("Clients", db.LoadMailFolders(refreshToken).Single().Name);
                Assert.Equal("peldebex-crm.apps.googleusercontent.com", db.GetClientId());
                Assert.Equal("peldebex-crm-secret", db.GetClientSecret());
                // The account saved through the service is found again by its address.
                Assert.Equal(account.Id, db.GetAccountByEmailAddress("carol@example.com").Id);
            }
        }

        [Fact]
        public void AWrongCodeOrTokenReachesTheClientOverTcpWithTheHostsAnswer()
        {
            new LoginTests(_fixture); // the server channel with its log-in service, and the client channel
            lock (PublishLock)
            {
                if (!_published)
                {
                    // Each facade is published under its own URI and exposed as its interface,
                    // which the client asks for by type below.
                    RemotingServices.Marshal(new Microsoft365AuthDB(Service<IMicrosoft365AuthService>()), "Microsoft365AuthDB", typeof(IMicrosoft365AuthDB));
                    RemotingServices.Marshal(new GoogleAccountDB(Service<IGoogleAccountService>(), Service<IGoogleAuthInfoService>(),
                        Service<IGoogleAccountInfoService>()), "GoogleAccountDB", typeof(IGoogleAccountDB));
                    _published = true;
                }
            }
            var url = "tcp://127.0.0.1:" + PELDEBEX.ServerCluster.Application.Constants.AppTcpPort + "/";
            using (new Microsoft365Host("http://127.0.0.1:18801/"))
            using (new GoogleHost("http://127.0.0.1:18802/"))
            {
                // The handshake from LoginTests runs first, before any call over the channel.
                LoginTests.Handshake();
                var auth = (IMicrosoft365AuthDB)Activator.GetObject(typeof(IMicrosoft365AuthDB), url + "Microsoft365AuthDB");
                var google = (IGoogleAccountDB)Activator.GetObject(typeof(IGoogleAccountDB), url + "GoogleAccountDB");

                // The host's answer, a 400 with invalid_grant, must reach the client in the
                // innermost exception's message; (?s) lets the dot cross line breaks between the
                // two.
                Assert.Matches("(?s)400.*invalid_grant", Assert.ThrowsAny<Exception>(() => auth.GetToken("wrong")).GetBaseException().Message);
                Assert.Matches("(?s)400.*invalid_grant", Assert.ThrowsAny<Exception>(() => google.LoadCalendarFolders("wrong")).GetBaseException().Message);
            }
        }

        [Fact]
        public void QuickBooksOnlineConnectionIsTestedAndItsSyncControlled()
        {
            using (var host = new QuickBooksHost("http://127.0.0.1:18803/", "peldebex-crm", "peldebex-crm-secret"))
            {
                // Connect returns the access token, its secret and the realm id, which the account
                // keeps as one JSON object in Token.
                var (accessToken, secret, realmId) = host.Connect("Acme Ltd");
                var account = new QuickBooksOnlineAccount
                {
                    OwnerId = Guid.NewGuid(),
                    Token = new JObject { ["AccessToken"] = accessToken, ["AccessTokenSecret"] = secret, ["RealmId"] = realmId }.ToString()
                };
                Store(account);
                var db = new QuickBooksOnlineAccountDB(Service<ILocalAppSettingsDao>(), Service<IQuickBooksOnlineContactEntityService>());
                var sync = new QuickBooksSyncDB(Service<IQuickBooksSyncControlService>());

                var connected = db.Test(account);
                sync.ForceSync();

                Assert.True(connected.IsSuccess, connected.Message);
                Assert.Equal("Connected to Acme Ltd.", connected.Message);
                // ForceSync must add exactly one progress entry after id 0.
                Assert.Single(sync.GetProgressList(0).Item2);
                // Only the secret is replaced, and that alone must make the connection test fail.
                account.Token = new JObject { ["AccessToken"] = accessToken, ["AccessTokenSecret"] = "guess", ["RealmId"] = realmId }.ToString();
                Assert.False(db.Test(account).IsSuccess);
            }
        }
    }
}
