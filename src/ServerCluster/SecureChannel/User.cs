using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.SecureChannel
{
    /// <summary>
    /// A user of the system: names, log-in e-mail address and whether the user may log in (the password hash stays on the server).
    /// </summary>
    [Serializable]
    public class User : EntityBase
    {
        /// <summary>The short name the user is shown with.</summary>
        public string Name { get; set; }

        public string FullName { get; set; }

        public string EmailAddress { get; set; }

        public bool IsEnabled { get; set; }

        /// <summary>The contact that stands for the user.</summary>
        public Guid SystemContactId { get; set; }
    }
}
