using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Email
{
    /// <summary>An e-mail sent in bulk to the contacts of a category.</summary>
    [Serializable]
    public class BulkEmail : EntityBase
    {
        public Guid UserId { get; set; }
        public Guid CategoryId { get; set; }
    }
}
