/*
 * Serves calendar sync headers through the marker-based base service, fixed to the calendar item
 * type.
 */
using PELDEBEX.ServerCluster.Calendar;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public class CalendarSyncHeaderService : MarkerSyncHeaderService<CalendarSyncHeader>, ICalendarSyncHeaderService
    {
        public CalendarSyncHeaderService() : base(ItemType.Calendar)
        {
        }
    }
}
