using System;
using PELDEBEX.ServerCluster.SecureChannel;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A user an opportunity is assigned to.</summary>
    [Serializable]
    public class OpportunityAssignee
    {
        public User User { get; set; }
    }
}
