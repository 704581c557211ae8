/*
 * Reads all recurrences of a given user.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Calendar;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IRecurrenceDB
    {
        IList<Recurrence> ReadAll(Guid userId);
    }
}
