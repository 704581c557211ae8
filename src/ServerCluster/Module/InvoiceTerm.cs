using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A payment term of an invoice.</summary>
    [Serializable]
    public class InvoiceTerm : EntityBase
    {
        public string Name { get; set; }
    }
}
