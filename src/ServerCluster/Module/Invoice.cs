using System;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>An invoice; it has the members of <see cref="InvoiceBase"/>.</summary>
    [Serializable]
    public class Invoice : InvoiceBase
    {
    }
}
