using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>
    /// The accounts of the users; each kind of account is stored in a table of its own.
    /// </summary>
    public class AccountService : ObjectService<AccountBase>, IAccountService
    {
        public IList<TAccount> LoadAll<TAccount>(bool isIncludeDisabled) where TAccount : AccountBase
        {
            using (var access = Access.NewAccess())
            {
                return isIncludeDisabled
                    ? EntityDao<TAccount>.LoadAll(access)
                    : EntityDao<TAccount>.LoadWhere(access, "IsDisabled = false");
            }
        }

        public IList<AccountBase> LoadAll(Guid userId, bool isIncludeDisabled)
        {
            throw new NotImplementedException();
        }

        public bool HasAccount<TAccount>() where TAccount : AccountBase
        {
            throw new NotImplementedException();
        }
    }
}
