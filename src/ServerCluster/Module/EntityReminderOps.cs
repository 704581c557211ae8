using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Event;
using PELDEBEX.ServerCluster.Message.Delegate;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>
    /// Data access for the reminders stored per item (task and opportunity reminders, linked by the item's id).
    /// </summary>
    public static class EntityReminderOps
    {
        /// <summary>
        /// The stored items with a reminder of the type whose time has come; a due e-mail reminder is handed to
        /// <paramref name="setEmailReminder"/> with its item.
        /// </summary>
        public static IList<TItem> LoadDue<TItem, TReminder>(ReminderType reminderType, Func<TReminder, Guid> itemId,
            Action<TItem, TReminder> setEmailReminder)
            where TItem : class
            where TReminder : class
        {
            var parameters = new Parameters { { "@type", reminderType }, { "@now", DateTime.UtcNow } };
            var due = new List<TItem>();
            using (var access = Access.NewAccess())
            {
                foreach (TReminder reminder in EntityDao<TReminder>.LoadWhere(access,
                    "ReminderType = @type AND ReminderTime <= @now ORDER BY ReminderTime", parameters))
                {
                    TItem item = EntityDao<TItem>.Read(access, itemId(reminder));
                    if (item == null)
                    {
                        continue;
                    }

                    if (reminderType == ReminderType.Email)
                    {
                        setEmailReminder(item, reminder);
                    }
                    due.Add(item);
                }
            }
            return due;
        }

        public static void Remove<TReminder>(TReminder reminder) where TReminder : class
        {
            using (var access = Access.NewAccess())
            {
                EntityDao<TReminder>.Delete(access, reminder);
            }
        }

        /// <summary>
        /// Removes the pop-up reminders of the items (<paramref name="itemIdColumn"/>: the reminder's link to its item) and
        /// tells the item's users (<paramref name="users"/>).
        /// </summary>
        public static void Dismiss<TItem, TReminder>(string itemIdColumn, IList<Guid> itemIds, Func<TItem, IEnumerable<Guid>> users)
            where TItem : class
            where TReminder : class
        {
            using (var access = Access.NewAccess())
            {
                EntityDao<TReminder>.DeleteWhere(access, "ReminderType = @type AND " + itemIdColumn + " = ANY(@ids)", PopupsOf(itemIds));
                Tell(access, MessageType.ReminderDismissed, itemIds, users);
            }
        }

        /// <summary>Moves the pop-up reminders of the items to the given time from now and tells the item's users.</summary>
        public static void Snooze<TItem, TReminder>(string itemIdColumn, IList<Guid> itemIds, TimeSpan duration, Action<TReminder, DateTime> setTime,
            Func<TItem, IEnumerable<Guid>> users)
            where TItem : class
            where TReminder : class
        {
            using (var access = Access.NewAccess())
            {
                foreach (TReminder reminder in EntityDao<TReminder>.LoadWhere(access, "ReminderType = @type AND " + itemIdColumn + " = ANY(@ids)", PopupsOf(itemIds)))
                {
                    setTime(reminder, DateTime.UtcNow + duration);
                    EntityDao<TReminder>.Update(access, reminder);
                }
                Tell(access, MessageType.ReminderSnoozed, itemIds, users);
            }
        }

        private static void Tell<TItem>(Access access, MessageType messageType, IList<Guid> itemIds, Func<TItem, IEnumerable<Guid>> users) where TItem : class
        {
            foreach (TItem item in itemIds.Select(id => EntityDao<TItem>.Read(access, id)).Where(i => i != null))
            {
                EventBuffer.Raise("ReminderEventSource", messageType, item, users(item));
            }
        }

        private static Parameters PopupsOf(IList<Guid> itemIds)
        {
            return new Parameters { { "@type", ReminderType.Popup }, { "@ids", itemIds.ToArray() } };
        }
    }
}
