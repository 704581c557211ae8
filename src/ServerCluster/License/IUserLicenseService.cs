using System;

namespace PELDEBEX.ServerCluster.License
{
    /// <summary>
    /// The client licences given to the users.
    /// </summary>
    public interface IUserLicenseService
    {
        /// <summary>The licence of the user, or null when the user has none.</summary>
        UserLicense LoadByUserId(Guid userId);
    }
}
