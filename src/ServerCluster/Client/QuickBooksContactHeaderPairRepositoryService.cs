namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>The store of the links between contacts and their QuickBooks Online customers; its callers use no member yet.</summary>
    public class QuickBooksContactHeaderPairRepositoryService : IQuickBooksContactHeaderPairRepositoryService
    {
    }
}
