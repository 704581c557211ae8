using System;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A message to send to a phone number.</summary>
    [Serializable]
    public class SMSSendDetailArgs
    {
        public string PhoneNumber { get; set; }
        public string Content { get; set; }
    }
}
