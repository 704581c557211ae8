using System;

namespace PELDEBEX.ServerCluster.Property
{
    /// <summary>An e-mail address with the display name of the entity that has it.</summary>
    [Serializable]
    public class EmailAddressLong : EmailAddress
    {
        public string EntityName { get; set; }
    }
}
