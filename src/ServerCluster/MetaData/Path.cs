namespace PELDEBEX.ServerCluster.MetaData
{
    /// <summary>
    /// Entity and property names used by the report definitions, and the report definition files.
    /// </summary>
    public static class Path
    {
        /// <summary>The field definitions of the opportunity report (relative to the program's directory).</summary>
        public const string OpportunityReportFields = "ReportDefinition/Opportunity.json";

        /// <summary>
        /// The names by which a report refers to a related opportunity, contact or project.
        /// </summary>
        public const string OpportunityFullNameProperty = "Opportunity";
        public const string ContactFullNameProperty = "Contact";
        public const string ProjectFullNameProperty = "Project";

        /// <summary>
        /// Property names as the report definitions spell them. These must match those definitions.
        /// </summary>
        public const string FullNameProperty = "FullName";
        public const string MobilesProperty = "Mobiles";
        public const string EmailsProperty = "EmailAddresses";
        public const string PhonesProperty = "PhoneNumbers";
        public const string ModifiedOnProperty = "ModifiedOn";
        public const string ExpiryDateProperty = "ExpiryDate";

        /// <summary>The format of the date values in the report filters.</summary>
        public const string ReportDateFormat = "yyyy-MM-dd HH:mm:ss";
    }
}
