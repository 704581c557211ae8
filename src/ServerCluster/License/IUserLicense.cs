using System;

namespace PELDEBEX.ServerCluster.License
{
    /// <summary>
    /// Remote contract of the client licence information.
    /// </summary>
    public interface IUserLicense
    {
        ClientLicense GetUserLicense(Guid userId);

        LicenseFileItem GetLicenseFileItem();
    }
}
