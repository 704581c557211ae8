using PELDEBEX.ServerCluster.Calendar;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ICalendarService : IObjectService<CalendarLong>
    {
        /// <summary>Stores a new calendar item with the user's "new item" marker.</summary>
        CalendarLong Save(CalendarLong calendar, ItemNew itemNew, bool notifySubscribers);

        CalendarLong Update(CalendarLong calendar);
    }
}
