using System.Collections.Generic;
using PELDEBEX.ServerCluster.SecureChannel;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>
    /// The users.
    /// </summary>
    public interface IUserService
    {
        /// <summary>The users; the disabled ones too when <paramref name="includeDisabled"/>.</summary>
        IList<User> LoadAll(bool includeDisabled);
    }
}
