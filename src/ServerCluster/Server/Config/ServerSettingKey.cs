namespace PELDEBEX.ServerCluster.Server.Config
{
    /// <summary>
    /// Keys of server settings.
    /// </summary>
    public static class ServerSettingKey
    {
        /// <summary>The text that joins the values of a multiple-select field in the contact report ("," when unset).</summary>
        public const string ReportMultipleSelectSeparator = "Report_MultipleSelectSeparator";
    }
}
