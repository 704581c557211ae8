using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A product that can be put on an invoice.</summary>
    [Serializable]
    public class InvoiceProduct : EntityBase
    {
        public string Name { get; set; }
    }
}
