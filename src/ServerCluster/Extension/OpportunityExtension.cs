using System;

namespace PELDEBEX.ServerCluster.Extension
{
    /// <summary>The custom-field values of a opportunity.</summary>
    [Serializable]
    public class OpportunityExtension : ObjectExtension
    {
    }
}
