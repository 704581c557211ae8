/*
 * Template kinds, bound to SQL as their int value; None = 0 is the only one defined.
 */
namespace PELDEBEX.ServerCluster.Common
{
    public enum MSWordTemplateType
    {
        None = 0
    }
}
