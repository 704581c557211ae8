namespace PELDEBEX.ServerCluster.MetaData
{
    /// <summary>
    /// Report columns filled from the contact of a report line.
    /// </summary>
    public static class ContactColumnKeys
    {
        public const string FIRST_NAME = "FirstName";
        public const string LAST_NAME = "LastName";
        public const string CREATED_DATE = "CreatedOn";
    }
}
