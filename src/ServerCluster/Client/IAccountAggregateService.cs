using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Saves the accounts of a user in one call.</summary>
    public interface IAccountAggregateService
    {
        UpdateBag<AccountBase> Update(UpdateBag<AccountBase> accounts);
    }
}
