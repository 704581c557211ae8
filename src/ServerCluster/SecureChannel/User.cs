using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.SecureChannel
{
    /// <summary>
    /// A user of the system: names, log-in e-mail address, password hash and whether the user may log in.
    /// </summary>
    [Serializable]
    public class User : EntityBase
    {
        /// <summary>The short name the user is shown with.</summary>
        public string Name { get; set; }

        public string FullName { get; set; }

        public string EmailAddress { get; set; }

        /// <summary>The salted (bcrypt) hash of the password; the password itself is never stored.</summary>
        public string PasswordHash { get; set; }

        public bool IsEnabled { get; set; }

        /// <summary>The contact that stands for the user.</summary>
        public Guid SystemContactId { get; set; }
    }
}
