/*
 * Supplies the QuickBooks Online consumer key and secret and tests a given account.
 */
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Sync.QuickBooks;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IQuickBooksOnlineAccountDB
    {
        string GetConsumerKey();
        string GetConsumerSecret();
        TestResult Test(QuickBooksOnlineAccount quickBooksOnlineAccount);
    }
}
