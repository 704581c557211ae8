namespace PELDEBEX.ServerCluster.License
{
    /// <summary>
    /// The licence of the installation, as the licence server states it.
    /// </summary>
    public interface ILicenseProxy
    {
        LicenseFileItem GetLicenseFileItem();

        bool HasQuickBookOnlineLicense();

        bool IsLicenseExpired();
    }
}
