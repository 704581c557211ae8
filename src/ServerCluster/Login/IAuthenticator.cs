namespace PELDEBEX.ServerCluster.Login
{
    /// <summary>
    /// Checks a user name and password.
    /// </summary>
    public interface IAuthenticator
    {
        /// <summary>True when the credentials are valid; otherwise false with the reason in <paramref name="errorMsg"/>.</summary>
        bool authenticate(string userName, string password, ref string errorMsg);
    }
}
