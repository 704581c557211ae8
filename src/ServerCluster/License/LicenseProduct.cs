using System;

namespace PELDEBEX.ServerCluster.License
{
    /// <summary>
    /// The licensed product.
    /// </summary>
    [Serializable]
    public class LicenseProduct
    {
        public string Name { get; set; }
    }
}
