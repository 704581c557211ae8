namespace PELDEBEX.ServerCluster.Application.Catalog
{
    /// <summary>
    /// The catalogs of the catalog store.
    /// </summary>
    public enum CatalogType
    {
        None = 0
    }
}
