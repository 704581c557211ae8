/*
 * Checks a log-in against the user store. The user name is matched as an e-mail address, ignoring
 * case, and the database compares the password with the stored hash. On failure it returns false
 * and puts a reason in errorMsg. A correct password for a disabled user still fails.
 */
using System;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Login
{
    /// <summary>
    /// Checks the credentials against the stored users.
    /// </summary>
    public class PELDEBEXAuthenticator : IAuthenticator
    {
        public bool authenticate(string userName, string password, ref string errorMsg)
        {
            // An empty or null name fails at once, without opening a database access.
            if (string.IsNullOrEmpty(userName))
            {
                errorMsg = "The user name is empty.";
                return false;
            }

            using (Access access = Access.NewAccess())
            {
                UserShort user = UserOps.UserFromEmailAddressPassword(access, userName, password);
                if (user == null)
                {
                    errorMsg = "The user name or the password is wrong.";
                    return false;
                }

                if (!user.IsEnabled)
                {
                    errorMsg = "The user is locked out.";
                    return false;
                }
            }

            return true;
        }
    }
}
