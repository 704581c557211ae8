using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A link between a phone and a contact.</summary>
    [Serializable]
    public class PhoneToContact : EntityBase
    {
        public Guid PhoneId { get; set; }
        public Guid ContactId { get; set; }
    }
}
