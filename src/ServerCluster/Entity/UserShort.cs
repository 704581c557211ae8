using System;

namespace PELDEBEX.ServerCluster.Entity
{
    /// <summary>
    /// The short form of a user: id, name, e-mail address and whether the user may log in.
    /// </summary>
    [Serializable]
    public class UserShort : EntityBase
    {
        public string FullName { get; set; }

        public string EmailAddress { get; set; }

        public bool IsEnabled { get; set; }

        public override string ToString()
        {
            return FullName;
        }
    }
}
