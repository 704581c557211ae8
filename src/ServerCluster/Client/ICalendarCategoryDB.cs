/*
 * Contract for the calendar categories: read one or all, insert returning the new id, update, and
 * delete.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Calendar;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ICalendarCategoryDB
    {
        CalendarCategory Read(Guid id);
        IList<CalendarCategory> ReadAll();
        Guid Insert(CalendarCategory item);
        CalendarCategory Update(CalendarCategory item);
        void Delete(CalendarCategory item);
    }
}
