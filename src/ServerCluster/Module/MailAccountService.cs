using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>The stored mail accounts of one kind.</summary>
    public class MailAccountService<T> : ObjectService<T> where T : MailAccountBase
    {
        /// <summary>The account of that address (case does not matter), or null.</summary>
        public T FindByEmailAddress(string emailAddress)
        {
            using (var access = Access.NewAccess())
            {
                return EntityDao<T>.LoadFirst(access, "lower(EmailAddress) = lower(@EmailAddress)", new Parameters { { "@EmailAddress", emailAddress } });
            }
        }
    }
}
