using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Runtime.Remoting;
using PELDEBEX.OutsideHosts;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Email;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.SecureChannel;
using Spring.Context;
using Xunit;

namespace PELDEBEX.AppServer.Tests
{
    /// <summary>Results once seen wrong: each case as a client sees it.</summary>
    [Collection("Server")]
    public class WrongResultTests
    {
        private static readonly object PublishLock = new object();
        private static bool _published;
        private readonly ServerFixture fixture;
        private readonly IApplicationContext context;

        public WrongResultTests(ServerFixture fixture)
        {
            this.fixture = fixture;
            context = fixture.Context;
        }

        [Fact]
        public void BulkEmailsOfACategoryRecursiveAreItsOwnAndThoseOfItsSubCategories()
        {
            var categories = new CategoryDB(context.GetObject<PELDEBEX.ServerCluster.Client.ICategoryService>(), context.GetObject<ICategorySyncHeaderService>());
            var top = categories.Insert(new CategoryLong { Category = new Category { ParentId = categories.CategoryRoot().Id, Name = "Top" } });
            var sub = categories.Insert(new CategoryLong { Category = new Category { ParentId = top, Name = "Sub" } });
            var own = new BulkEmail { CategoryId = top };
            var below = new BulkEmail { CategoryId = sub };
            using (var access = Access.NewAccess())
            {
                EntityDao<BulkEmail>.Insert(access, own);
                EntityDao<BulkEmail>.Insert(access, below);
            }
            var db = new BulkEmailDB();

            Assert.Equal(new[] { own.Id, below.Id }.OrderBy(i => i), db.LoadAllByCategoryId(top, true).Select(b => b.Id).OrderBy(i => i));
            Assert.Equal(new[] { own.Id }, db.LoadAllByCategoryId(top, false).Select(b => b.Id));
        }

        [Fact]
        public void AnSmsTheGatewayRefusesOrCannotTakeIsNotKept()
        {
            var db = new SMSDetailDB(context.GetObject<ISMSDetailService>("SMSDetailService"), context.GetObject<ISMSMessageSendService>());
            var refused = new List<SMSInfo> { db.Send(new SMSSendDetailArgs { PhoneNumber = "+1 555 0100000", Content = "Hello" }) };
            using (new SmsGatewayHost(ConfigurationManager.AppSettings["SmsGatewayUrl"]))
            {
                refused.Add(db.Send(new SMSSendDetailArgs { PhoneNumber = "", Content = "Hello" }));
            }

            Assert.All(refused, info => Assert.False(info.IsSent));
            Assert.All(refused, info => Assert.Equal(Guid.Empty, info.SMSDetailId));
            Assert.Contains("number is missing", refused[1].ErrorMessage);
            using (var access = Access.NewAccess())
            {
                Assert.Equal(0, EntityDao<SMSMain>.Count(access, "PhoneNumber = '' OR PhoneNumber = '+1 555 0100000'"));
            }
        }

        [Fact]
        public void AWrongCodeOrTokenReachesTheClientOverTcpWithTheHostsAnswer()
        {
            new LoginTests(fixture); // the server channel with its log-in service, and the client channel
            lock (PublishLock)
            {
                if (!_published)
                {
                    RemotingServices.Marshal(new Microsoft365AuthDB(context.GetObject<IMicrosoft365AuthService>()), "Microsoft365AuthDB", typeof(IMicrosoft365AuthDB));
                    RemotingServices.Marshal(new GoogleAccountDB(context.GetObject<IGoogleAccountService>(), context.GetObject<IGoogleAuthInfoService>(),
                        context.GetObject<IGoogleAccountInfoService>()), "GoogleAccountDB", typeof(IGoogleAccountDB));
                    _published = true;
                }
            }
            var url = "tcp://127.0.0.1:" + PELDEBEX.ServerCluster.Application.Constants.AppTcpPort + "/";
            using (new Microsoft365Host("http://127.0.0.1:18801/"))
            using (new GoogleHost("http://127.0.0.1:18802/"))
            {
                LoginTests.Handshake();
                var auth = (IMicrosoft365AuthDB)Activator.GetObject(typeof(IMicrosoft365AuthDB), url + "Microsoft365AuthDB");
                var google = (IGoogleAccountDB)Activator.GetObject(typeof(IGoogleAccountDB), url + "GoogleAccountDB");

                Assert.Matches("(?s)400.*invalid_grant", Assert.ThrowsAny<Exception>(() => auth.GetToken("wrong")).GetBaseException().Message);
                Assert.Matches("(?s)400.*invalid_grant", Assert.ThrowsAny<Exception>(() => google.LoadCalendarFolders("wrong")).GetBaseException().Message);
            }
        }
    }
}
