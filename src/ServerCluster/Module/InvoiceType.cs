/*
 * The kinds of invoice; Invoice, with value 0, is the only one.
 */
namespace PELDEBEX.ServerCluster.Module
{
    public enum InvoiceType
    {
        Invoice = 0
    }
}
