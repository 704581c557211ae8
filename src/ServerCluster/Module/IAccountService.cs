/*
 * Account queries beyond the shared object service: one user's accounts, all accounts of one kind,
 * and whether any account of a kind exists.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Module
{
    public interface IAccountService : IObjectService<AccountBase>
    {
        IList<AccountBase> LoadAll(Guid userId, bool isIncludeDisabled);
        IList<TAccount> LoadAll<TAccount>(bool isIncludeDisabled) where TAccount : AccountBase;
        bool HasAccount<TAccount>() where TAccount : AccountBase;
    }
}
