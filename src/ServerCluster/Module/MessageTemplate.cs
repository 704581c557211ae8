using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A text template of SMS messages.</summary>
    [Serializable]
    public class MessageTemplate : EntityBase
    {
        public string Name { get; set; }
        public string Text { get; set; }
    }
}
