namespace PELDEBEX.ServerCluster.Server.Config
{
    /// <summary>
    /// Keys of server settings used by the reports.
    /// </summary>
    public static class ServerSettingType
    {
        /// <summary>Comma-separated ids of the users whose companies appear in the general report (all when empty).</summary>
        public const string GENERAL_REPORTING_PERMISSIONAL_USER = "General_Reporting_PermissionalUser";
    }
}
