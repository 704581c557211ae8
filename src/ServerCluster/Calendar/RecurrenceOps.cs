/*
 * Loads the recurrence rows whose UserId matches the given user, as a list that is empty when the
 * user has none.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Calendar
{
    /// <summary>Data access for the recurrences of calendar items.</summary>
    public static class RecurrenceOps
    {
        public static IList<Recurrence> ReadAll(Access access, Guid userId)
        {
            return EntityDao<Recurrence>.LoadWhere(access, "UserId = @userId", new Parameters { { "@userId", userId } });
        }
    }
}
