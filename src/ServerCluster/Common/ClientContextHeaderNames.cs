namespace PELDEBEX.ServerCluster.Common
{
    /// <summary>Names of the call-context headers a client sends.</summary>
    public static class ClientContextHeaderNames
    {
        /// <summary>The id of the user on whose behalf the client makes the call.</summary>
        public const string UpdateUserId = "UpdateUserId";
    }
}
