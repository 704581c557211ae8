/*
 * Tests QuickBooks Online sync using a token, a consumer key and a consumer secret.
 */
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IQuickBooksOnlineContactEntityService
    {
        TestResult TestQuickBooksOnlineSync(string token, string consumerKey, string consumerSecret);
    }
}
