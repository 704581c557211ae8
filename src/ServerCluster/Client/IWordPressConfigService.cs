/*
 * Verifies a WordPress account and returns a VerifyResult.
 */
using PELDEBEX.ServerCluster.Sync.WordPress;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IWordPressConfigService
    {
        VerifyResult Verify(WordPressAccount wordPressAccount);
    }
}
