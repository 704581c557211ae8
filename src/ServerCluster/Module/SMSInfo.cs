using System;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>The result of sending a message.</summary>
    [Serializable]
    public class SMSInfo
    {
        public Guid SMSDetailId { get; set; }
        public bool IsSent { get; set; }
        public string ErrorMessage { get; set; }
    }
}
