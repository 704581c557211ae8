/*
 * Data contract for user accounts: listing a user's accounts, with or without disabled ones, and
 * saving them one at a time or as an update bag.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IAccountDB
    {
        IList<AccountBase> LoadAll(Guid userId, bool isIncludeDisabled);
        UpdateBag<AccountBase> Update(UpdateBag<AccountBase> accounts);
        AccountBase Update(AccountBase account);
        bool HasAccount<TAccount>() where TAccount : AccountBase;
    }
}
