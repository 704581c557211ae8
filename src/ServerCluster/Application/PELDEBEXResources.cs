namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// Strings of the application referenced by number.
    /// </summary>
    public static class PELDEBEXResources
    {
        /// <summary>The field the latest notes and opportunities are sorted by.</summary>
        public static string GetSentence1472()
        {
            return "AdditionTime";
        }

        public static string GetSentence7230()
        {
            return "Insert";
        }

        public static string GetSentence7478()
        {
            return "Delete";
        }

        public static string GetSentence7540()
        {
            return "Update";
        }
    }
}
