using System;

namespace PELDEBEX.ServerCluster.Extension
{
    /// <summary>The custom-field values of an opportunity.</summary>
    [Serializable]
    public class OpportunityExtension : ObjectExtension
    {
    }
}
