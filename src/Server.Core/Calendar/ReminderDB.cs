/*
 * Remotable read-only service for reminders filtered by source type. Each query opens its own
 * access, loads reminders either for one item or for one user, and passes the list through
 * LargeQuery.HandleList before returning it.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Calendar;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.Library.ChannelLibrary;

namespace PELDEBEX.ServerCluster.Application
{
    public class ReminderDB : MarshalByRefObject, Client.IReminderDB
    {
        /// <summary>
        /// Looks reminders up by the item they belong to, through ReminderOps.ReadAll. ReadAll
        /// below looks them up by user through ReadByUser.
        /// </summary>
        public IList<Reminder> ReadByItemId(Guid calendarId, ReminderSourceType sourceType)
        {
            using (var access = Access.NewAccess("PELDEBEXAppService"))
            {
                var reminders = ReminderOps.ReadAll(access, calendarId, sourceType);
                LargeQuery.HandleList(reminders);
                return reminders;
            }
        }

        public IList<Reminder> ReadAll(Guid userId, ReminderSourceType sourceType)
        {
            using (var access = Access.NewAccess("PELDEBEXAppService"))
            {
                var reminders = ReminderOps.ReadByUser(access, userId, sourceType);
                LargeQuery.HandleList(reminders);
                return reminders;
            }
        }

        /// <summary>
        /// A null lease keeps the remoted service alive indefinitely.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            return null;
        }
    }
}
