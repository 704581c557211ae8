using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Server.Config
{
    /// <summary>
    /// The layout configuration of a client form.
    /// </summary>
    [Serializable]
    public class FormConfig : EntityBase
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
