/*
 * Gets the WordPress account and verifies a given account.
 */
using PELDEBEX.ServerCluster.Sync.WordPress;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IWordPressAccountDB
    {
        WordPressAccount Get();
        VerifyResult Verify(WordPressAccount wordPressAccount);
    }
}
