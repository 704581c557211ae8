/*
 * Carries one calendar notification as a serializable record: the kind of change, the owner's id,
 * the calendar and the related entities. The constructor stores each argument as given, with no
 * null checks, and the properties have getters only.
 */
using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Message.Delegate
{
    /// <summary>
    /// Message record about a calendar item or a calendar's sharing.
    /// </summary>
    [Serializable]
    public class CalendarClientRecord
    {
        public CalendarClientRecord(CalendarMessageType messageType, Guid ownerId,
            PELDEBEX.ServerCluster.Calendar.Calendar calendar, IList<PELDEBEX.ServerCluster.Object.Entity> relatedEntities)
        {
            MessageType = messageType;
            OwnerId = ownerId;
            Calendar = calendar;
            RelatedEntities = relatedEntities;
        }

        public CalendarMessageType MessageType { get; }

        public Guid OwnerId { get; }

        public PELDEBEX.ServerCluster.Calendar.Calendar Calendar { get; }

        public IList<PELDEBEX.ServerCluster.Object.Entity> RelatedEntities { get; }
    }

    public enum CalendarMessageType
    {
        /// <summary>
        /// None = 0 is the value a field of this type has before it is set.
        /// </summary>
        None = 0,
        DeleteCalendar,
        UnshareCalendar
    }
}
