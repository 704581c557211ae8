/*
 * One message of an SMS thread, tied to its thread by SMSMainId, with a read flag.
 */
using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>One message of an SMS thread.</summary>
    [Serializable]
    public class SMSDetail : EntityBase
    {
        public Guid SMSMainId { get; set; }
        public string Content { get; set; }
        public bool IsRead { get; set; }
    }
}
