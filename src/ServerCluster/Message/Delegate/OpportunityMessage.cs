/*
 * Serializable record of an opportunity view and what happened to it, such as a system or
 * opportunity reminder. Both values are stored as given.
 */
using System;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Message.Delegate
{
    /// <summary>
    /// Message record about an opportunity.
    /// </summary>
    [Serializable]
    public class OpportunityMessage
    {
        public OpportunityMessage(OpportunityListView opportunity, EntityMessageType messageType)
        {
            Opportunity = opportunity;
            MessageType = messageType;
        }

        public OpportunityListView Opportunity { get; }

        public EntityMessageType MessageType { get; }
    }
}
