using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Email
{
    /// <summary>One message sent for a bulk e-mail, with its delivery status.</summary>
    [Serializable]
    public class BulkEmailSent : EntityBase
    {
        public Guid BulkEmailId { get; set; }
        public string Status { get; set; }
    }
}
