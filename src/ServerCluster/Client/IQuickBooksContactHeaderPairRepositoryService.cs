namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>The store of the links between contacts and their QuickBooks Online customers.</summary>
    public interface IQuickBooksContactHeaderPairRepositoryService
    {
    }
}
