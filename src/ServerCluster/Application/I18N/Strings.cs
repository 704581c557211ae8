namespace PELDEBEX.ServerCluster.Application.I18N
{
    /// <summary>Texts of the server's messages and logs.</summary>
    public static class Strings
    {
        /// <summary>Label of the message telling the users a category is shared to that it changed.</summary>
        public const string ProcessCategoryChange = "Category change sent to the users it is shared to.";
    }
}
