using System;
using PELDEBEX.ServerCluster.Application.BandwidthTest;
using PELDEBEX.ServerCluster.Application.Catalog;
using Xunit;

namespace PELDEBEX.AppServer.Tests
{
    [Collection("Server")]
    public class ServerJobsTests
    {
        [Fact]
        public void CatalogStoreKeepsRetrievesReplacesAndDeletes()
        {
            var store = new CatalogStore();
            var key = Guid.NewGuid();
            var value = Guid.NewGuid();

            store.Store(CatalogType.None, key, Guid.NewGuid());
            store.Store(CatalogType.None, key, value);

            Assert.Equal(value, store.Retrieve(CatalogType.None, key));
            Assert.Null(store.Retrieve(CatalogType.None, Guid.NewGuid()));
            store.Delete(CatalogType.None, key);
            Assert.Null(store.Retrieve(CatalogType.None, key));
        }

        [Fact]
        public void TestSettingsAreRead()
        {
            Assert.Equal("127.0.0.1", System.Configuration.ConfigurationManager.AppSettings["AvailableBroadcastAddress"]);
        }

        [Fact]
        public void BandwidthTestSendsRandomDataUpToOneMegabyte()
        {
            var test = new BandwidthTest();

            var data = test.DownloadTest(4096);

            Assert.Equal(4096, data.Length);
            Assert.Contains(data, b => b != 0);
            Assert.Throws<ApplicationException>(() => test.DownloadTest(1048577));
            Assert.Throws<ApplicationException>(() => test.UploadTest(new byte[1048577]));
        }
    }
}
