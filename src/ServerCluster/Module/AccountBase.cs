using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>An account of a user (e-mail, Microsoft 365, Google, QuickBooks Online, WordPress).</summary>
    [Serializable]
    public abstract class AccountBase : EntityBase
    {
        public Guid OwnerId { get; set; }
        public bool IsDisabled { get; set; }
    }
}
