using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>Preset server settings offered when an e-mail account is created.</summary>
    [Serializable]
    public class EmailAccountTemplate : EntityBase
    {
        public string Name { get; set; }
    }
}
