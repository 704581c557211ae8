/*
 * Serves event-log reads and records new event-log entries. Reads run through EventLogOps on a
 * short-lived database access, and LargeQuery.HandleCustomList is applied to the list before it is
 * returned. The static Record method uses one shared instance. It always inserts the entry, then
 * decides from a setting and from the message parameters whether to push an insert notification to
 * clients.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Event.EventLog;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Server.Config;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// EventLog Service Tier;
    /// </summary>  
    public class EventLogDB : BaseDB<EventLog>, IEventLogDB
    {
        #region Constructors

        /// <summary>
        /// The settings DAO is kept for the whole lifetime of the object and is read each time
        /// Record decides whether to notify.
        /// </summary>
        public EventLogDB(ILocalAppSettingsDao localAppSettingsDao)
        {
            m_localAppSettingsDao = localAppSettingsDao;
        }

        #endregion
         private readonly ILocalAppSettingsDao m_localAppSettingsDao;

        /// <summary>
        /// Read fresh from the settings DAO on each access. A changed setting therefore takes
        /// effect on the next Record call.
        /// </summary>
        private bool IsSendMessageToClient
        {
            get { return m_localAppSettingsDao.SendEventLogMessageToClient; }
        }

        #region Methods

        #region Read
          /// <summary>
        /// Read all event logs filtered by types,users and roles
        /// </summary> 
        /// <param name="types">types</param>
        /// <param name="userId">The user ID of the registered user/param>
        /// <returns>The event log list</returns>
        public IList<EventLog> ReadAllFiltered(IList<int> types, Guid userId)
        {
            // The access is opened per call and disposed when the using block exits, after the
            // result has been built.
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                IList<EventLog> eventLogCollection = EventLogOps.ReadAllFiltered(access, types, userId);
                LargeQuery.HandleCustomList(eventLogCollection);
                return eventLogCollection;
            }
        }


        public IList<EventLog> ReadAllFiltered(IList<Guid> users, IList<int> types, Guid userId)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                // This Select is lazy. Any() runs the user lookup only for the first ID, and the
                // name strings are built when EventLogOps enumerates userList. That still happens
                // inside the using block, so the access is still open.
                IEnumerable<UserShort> list = users.Select(t => UserOps.UserFromUserId(access, t, false));
                IEnumerable<string> userList = new List<string>();
                // Each user becomes "FirstName LastName", for example "Ann Lee". If users is
                // empty, an empty list is passed on instead.
                if(list.Any()) userList = list.Select(t => string.Format("{0} {1}", t.FirstName, t.LastName));
                IList<EventLog> eventLogCollection = EventLogOps.ReadAllFiltered(access, userList, types, userId);
                LargeQuery.HandleCustomList(eventLogCollection);
                return eventLogCollection;
            }
        }

        /// <summary>
        /// Read all event logs
        /// </summary>
        /// <param name="number">The number of the recent event logs</param>
        /// <returns>The event log list</returns>
        public IList<EventLog> ReadRecentFiltered(IList<int> types, Guid userId, int number)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                // The number of entries returned is limited by passing number to EventLogOps,
                // together with the type and user filters.
                IList<EventLog> eventLogCollection = EventLogOps.ReadRecentFiltered(access, types, userId, number);
                LargeQuery.HandleCustomList(eventLogCollection);
                return eventLogCollection;
            }
        }
        #endregion


        /// <summary>
        /// Created once, when the type is initialised, with its own LocalAppSettingsDao. Every
        /// Record call goes through this instance.
        /// </summary>
        public static EventLogDB Instance = new EventLogDB(new LocalAppSettingsDao());

        /// <summary>
        /// 静态方法
        /// 用于实现日志记录功能
        /// </summary>
        /// <param name="type">事件日志类型</param>
        /// <param name="userId">引发此操作的用户标识</param>
        /// <param name="messageKey">日志描述信息</param>
        public static void Record(EventLogType type, String messageKey, Guid userId, params string[] paramData)
        {
            var instance = Instance;
            var log = new EventLog(type, messageKey, userId, paramData);
            instance.Insert(log);
            // && binds tighter than ||, so a message is sent when the setting is on, or when fewer
            // than two parameters are given, or when the second parameter does not contain
            // "Shared" (case-insensitive). For example, with the setting off, {"x","Shared box"}
            // is not sent, but {"x","box"} and {"x"} are. The insert above happens in every case.
            if(instance.IsSendMessageToClient || paramData.Length < 2 || paramData.Length > 1 && paramData[1].IndexOf("Shared", StringComparison.OrdinalIgnoreCase) == -1)
                instance.SendMessage(Event.MessageType.EventLog, EventLogMessageType.Insert, log, userId, userId);
        }
        #endregion
    }
}
