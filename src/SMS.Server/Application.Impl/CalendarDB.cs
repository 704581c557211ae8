/*
 * Exposes calendar reads, writes, sharing and sync-header lookups as a remotable object. Most
 * methods open a short-lived Access on the calendar connection, call a static CalendarOps routine,
 * pass any list result through LargeQuery, and dispose the Access before the caller receives the
 * result. Single-calendar read, insert, update and delete go instead through the injected
 * ICalendarService, and sync headers through ICalendarSyncHeaderService. Sharing changes run
 * inside a ReadCommitted transaction that is rolled back and rethrown as a TransactionException on
 * failure. DeleteSyncedItem and UnshareCalendar then queue a CalendarClientMsg for the message
 * server, and a failure at that stage is logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.Logging;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Calendar;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Core;
using PELDEBEX.ServerCluster.CustomException;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Message.Delegate;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Application
{
	/// <summary>
	/// The Calendar Server handle module
	/// </summary>
	public class CalendarDB : MarshalByRefObject, PELDEBEX.ServerCluster.Client.ICalendarDB
	{
		/// <summary>
		/// One logger shared by all instances, named after the declaring type found through
		/// reflection.
		/// </summary>
		private static readonly ILogger Logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
		private readonly ICalendarService _calendarService;
		private readonly ICalendarSyncHeaderService _calendarSyncHeaderService;

		/// <summary>
		/// The services are stored as given, with no null check, so a null service only fails when
		/// a method that uses it is called.
		/// </summary>
		public CalendarDB(ICalendarService calendarService, ICalendarSyncHeaderService calendarSyncHeaderService)
		{
			_calendarService = calendarService;
			_calendarSyncHeaderService = calendarSyncHeaderService;
		}
		#region Special MarshalByRefObject
		/// <summary>
		/// In order for a remoting-object to function indefinitely,
		/// you need to override InitializeLifetimeService() to return a null. 
		/// MarshalByRefObject has an InitializeLifetimeService() method used for registering 
		/// a lease with the lifetime service, which keeps object references alive.
		/// </summary>
		public override object InitializeLifetimeService() { return null; }
		#endregion

		/// <summary>
		/// Callers get the list only after LargeQuery has handled it, and the Access is disposed on
		/// return.
		/// </summary>
		public IList<PELDEBEX.ServerCluster.Calendar.Calendar> ReadAll(Guid userId, Guid ownerUserId)
		{
			using (Access access = Access.NewAccess(Constants.CalendarDBConnName))
			{
				IList<PELDEBEX.ServerCluster.Calendar.Calendar> ret = CalendarOps.ReadAll(access, userId, ownerUserId);
				LargeQuery.HandleCustomList(ret);
				return ret;
			}
		}

		public IList<PELDEBEX.ServerCluster.Calendar.Calendar> ReadAll(Object.Entity entity, Object.Entity parentEntity, EntityLevel level, DateTime startTime, DateTime endTime)
		{
			using (Access access = Access.NewAccess(Constants.CalendarDBConnName))
			{
				// The acting user is taken from the current session context, so this overload
				// needs a session to be present, unlike the other reads.
				var currentUserId = CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId);
				var ret = CalendarOps.ReadAll(access, entity, parentEntity, level, startTime, endTime, currentUserId);
				LargeQuery.HandleCustomList(ret);
				return ret;
			}
		}

		/// <summary>
		/// Unlike the other list reads, this result is returned without passing through LargeQuery.
		/// </summary>
		public IList<PELDEBEX.ServerCluster.Calendar.Calendar> ReadTopLatest(Object.Entity entity, Object.Entity parentEntity, int latestNumber)
		{
			using (Access access = Access.NewAccess(Constants.CalendarDBConnName))
				return CalendarOps.ReadTopLatest(access, entity, parentEntity, latestNumber);
		}

		/// <summary>
		/// This overload differs from the first ReadAll by the timestamp argument and returns
		/// CalendarUser rows instead of Calendar rows.
		/// </summary>
		public IList<CalendarUser> ReadAll(Guid userId, DateTime timestamp, Guid ownerUserId)
		{
			using (Access access = Access.NewAccess(Constants.CalendarDBConnName))
			{
				IList<CalendarUser> ret = CalendarOps.ReadAll(access, userId, timestamp, ownerUserId);
				LargeQuery.HandleCustomList(ret);
				return ret;
			}
		}


		/// <summary>
		/// Goes straight to the calendar service, and no Access is opened here.
		/// </summary>
		public CalendarLong Read(Guid calendarId)
		{
			return _calendarService.Get(calendarId);
		}

		public IList<CalendarLong> ReadAllCalendarLong(Guid ownerId, DateTime startTime, DateTime endTime)
		{
			using (Access access = Access.NewAccess(Constants.CalendarDBConnName))
			{
				IList<CalendarLong> ret = CalendarOps.ReadAllCalendarLong(access, ownerId, startTime, endTime);
				LargeQuery.HandleCustomList(ret);
				return ret;
			}
		}

		/// <summary>
		/// Uses LargeQuery.HandleList, where the calendar lists above use HandleCustomList.
		/// </summary>
		public IList<ItemNew> LoadAllItemNew(Guid userId, DateTime lastSyncTime)
		{
			using (Access access = Access.NewAccess(Constants.CalendarDBConnName))
			{
				var ret = CalendarOps.LoadAllItemNew(access, userId, lastSyncTime);
				LargeQuery.HandleList(ret);
				return ret;
			}
		}

		public ItemNew ReadItemNew(Guid userId, Guid itemId)
		{
			using (Access access = Access.NewAccess(Constants.CalendarDBConnName))
			{
				return CalendarOps.ReadItemNew(access, userId, itemId);
			}
		}

		/// <summary>
		/// The third argument is fixed to false for every insert made through this class.
		/// </summary>
		public CalendarLong Insert(CalendarLong calendar, ItemNew itemNew)
		{
			return _calendarService.Save(calendar, itemNew, false);
		}

		public CalendarLong Update(CalendarLong calendar)
		{
			return _calendarService.Update(calendar);
		}

		public void Delete(Guid calendarId)
		{
			_calendarService.Delete(calendarId);
		}

		public void SetPrivacyStatus(Guid userId, Guid calendarId, bool isPrivate)
		{
			using (Access access = Access.NewAccess(Constants.CalendarDBConnName))
				CalendarOps.SetPrivacyStatus(access, userId, calendarId, isPrivate);
		}

		/// <summary>
		/// A new random GUID, made without any database lookup.
		/// </summary>
		public Guid GetNewIdentity()
		{
			return Guid.NewGuid();
		}

		public event EventHandler<FileTransferEventArgs> OnProgress;
		public void CancelFileUpload()
		{
		}

		#region user time status...

		/// <summary>
		/// One Access serves every user in the loop. A user whose status list is null gets no key,
		/// so the result can have fewer entries than userIds. A repeated id makes Dictionary.Add
		/// throw ArgumentException.
		/// </summary>
		public IDictionary<Guid, IList<CalendarStatus>> GetStatusFromUsers(IList<Guid> userIds, DateTime startTime, DateTime endTime)
		{
			var result = new Dictionary<Guid, IList<CalendarStatus>>();
			using (Access access = Access.NewAccess(Constants.CalendarDBConnName))
				foreach (var userId in userIds)
				{
					var userStatus = CalendarOps.GetStatuses(access, userId, startTime, endTime);
					if (userStatus != null)
						result.Add(userId, userStatus);
				}

			return result;
		}
		#endregion


		/// <summary>
		/// Each user gets its own Access through GetRecurrencesOfUser. Copying into a new List
		/// materialises the sequence before it is stored. Users with a null result are left out,
		/// and a repeated id throws as Dictionary.Add does.
		/// </summary>
		public IDictionary<Guid, IList<CalendarLong>> GetRecurrences(IList<Guid> userIds)
		{
			var result = new Dictionary<Guid, IList<CalendarLong>>();
			foreach (var userId in userIds)
			{
				var recurrences = GetRecurrencesOfUser(userId);
				if (recurrences != null)
				{
					result.Add(userId, new List<CalendarLong>(recurrences));
				}
			}
			return result;
		}

		public IList<CalendarSyncHeader> LoadAllCalendarSyncHeaders(Guid userId, DateTime lastSyncedDateTime)
		{
			// The service returns a keyed collection. Only its values are returned, copied into a
			// list.
			var ret = _calendarSyncHeaderService.LoadAll(userId, lastSyncedDateTime).Values.ToList();
			LargeQuery.HandleList<CalendarSyncHeader>(ret);
			return ret;
		}

		public IList<CalendarSyncHeader> LoadAllCalendarSyncHeaders(Guid userId, IList<Guid> idList)
		{
			var ret = _calendarSyncHeaderService.LoadAll(userId, idList).Values.ToList();
			LargeQuery.HandleList<CalendarSyncHeader>(ret);
			return ret;
		}

		/// <summary>
		/// The Access is disposed as soon as this method returns.
		/// </summary>
		private IEnumerable<CalendarLong> GetRecurrencesOfUser(Guid userId)
		{
			using (Access access = Access.NewAccess(Constants.CalendarDBConnName))
			{
				return CalendarOps.GetRecurrentCalendars(access, userId);
			}
		}

		public void DeleteSyncedItem(Guid calendarId)
		{
			using (Access access = Access.NewAccess(Constants.CalendarDBConnName))
			{
				// The delete runs outside the try, so if it throws, the exception reaches the
				// caller and no message is sent.
				var calendar = CalendarOps.DeleteSyncedItem(access, calendarId);
				try
				{
					// Recipients are the owner's subscribers followed by the owner. If calendar is
					// null, the exception here is caught and logged, and the delete still stands.
					List<Guid> sendUserIds = new List<Guid>();
					sendUserIds.AddRange(CalendarOps.GetSubscribers(access, calendar.OwnerId));
					sendUserIds.Add(calendar.OwnerId);

					//set any client message
					string targetMQName = Constants.ToMessageServerMsmqName;
					// The record carries the deleted calendar and an empty entity list.
					var msgRecord = new CalendarClientRecord(CalendarMessageType.DeleteCalendar, calendar.OwnerId, calendar,
															   new List<Object.Entity>());
					var msg = new MessageEventArgs(MessageType.CalendarClientMsg, msgRecord) { ToUserIds = sendUserIds };
					ProcessMessage.SendMessage(targetMQName, MSMQLabel.CalendarObjectMsg, msg);
					Logger.LogDebug("Calendar synced item ({calendarId})", calendarId);
				}
				catch (Exception ex)
				{
					// The exception is swallowed after logging, so the caller sees a successful
					// delete even when no client was told.
					Logger.LogError(ex, "Failed to inform subscribers of calendar delete");
				}
			}
		}

		public IList<UserShort> GetSharedCalendarOwners(Guid userId)
		{
			List<UserShort> ret = new List<UserShort>();
			IList<Guid> lstUserId;
			using (Access access = Access.NewAccess(Constants.CalendarDBConnName))
			{
				// The Access is closed before users are resolved, so the user lookups below run
				// without it.
				lstUserId = CalendarOps.GetSharedCalendarOwnerIDs(access, userId);
			}
			foreach (var id in lstUserId)
			{
				// Each id is looked up twice: once for the null test and once to add. Ids with no
				// matching user are dropped, so the result can be shorter than the id list.
				if (Entity.UserOps.UserFromUserId(id) != null)
					ret.Add(Entity.UserOps.UserFromUserId(id));
			}
			LargeQuery.HandleList<UserShort>(ret);
			return ret;
		}

		public IList<UserShort> GetSubscribers(Guid userId)
		{
			List<UserShort> ret = new List<UserShort>();
			IList<Guid> lstUserId;
			using (Access access = Access.NewAccess(Constants.CalendarDBConnName))
			{
				lstUserId = CalendarOps.GetSubscribers(access, userId);
			}
			foreach (var id in lstUserId)
			{
				// Ids with no matching user are skipped, as in GetSharedCalendarOwners.
				if (Entity.UserOps.UserFromUserId(id) != null)
					ret.Add(Entity.UserOps.UserFromUserId(id));
			}
			LargeQuery.HandleList<UserShort>(ret);
			return ret;
		}
		public IList<Guid> GetSubscriberIDs(Guid userId)
		{
			IList<Guid> ret;
			using (Access access = Access.NewAccess(Constants.CalendarDBConnName))
			{
				// Returns raw subscriber ids without resolving them to users.
				ret = CalendarOps.GetSubscribers(access, userId);
			}
			LargeQuery.HandleList(ret);
			return ret;
		}

		public void ShareCalendar(Guid ownerUserId, Guid subscriberUserId)
		{
			using (Access access = Access.NewAccess(Constants.CalendarDBConnName))
			{
				try
				{
					// The share is its own ReadCommitted transaction, committed only if
					// CalendarOps succeeds.
					access.BeginTransaction(IsolationLevel.ReadCommitted);
					CalendarOps.ShareCalendar(access, ownerUserId, subscriberUserId);
					access.CommitTransaction();
				}
				catch (Exception ex)
				{
					access.RollbackTransaction();
					// After rollback, the same Access is used to find the acting user, whose id is
					// used to build the user-facing error text.
					Guid currentUserId = CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId);
					string errorMsg = CheckRights.GetTransactionExceptionMessage(currentUserId, "share", "calendar");
					Logger.LogError(ex, " Share calendar error.");
					// The original exception is kept as the inner exception of the
					// TransactionException.
					throw new TransactionException(errorMsg, ex);
				}
			}
		}
		public void UnshareCalendar(Guid ownerUserId, Guid subscriberUserId)
		{
			using (Access access = Access.NewAccess(Constants.CalendarDBConnName))
			{
				try
				{
					// Same transaction pattern as ShareCalendar.
					access.BeginTransaction(IsolationLevel.ReadCommitted);
					CalendarOps.UnShareCalendar(access, ownerUserId, subscriberUserId);
					access.CommitTransaction();
				}
				catch (Exception ex)
				{
					access.RollbackTransaction();
					Guid currentUserId = CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId);
					string errorMsg = CheckRights.GetTransactionExceptionMessage(currentUserId, "unshare", "calendar");
					Logger.LogError(ex, " UnShare calendar error.");
					throw new TransactionException(errorMsg, ex);
				}

				// This block is only reached after a successful commit, because the catch above
				// always rethrows.
				try
				{
					//set any client message
					string targetMQName = Constants.ToMessageServerMsmqName;
					// The message goes to the removed subscriber only, and it carries no calendar
					// object.
					var msgRecord = new CalendarClientRecord(CalendarMessageType.UnshareCalendar, ownerUserId, null,
															   new List<Object.Entity>());
					var msg = new MessageEventArgs(MessageType.CalendarClientMsg, msgRecord)
					{
						ToUserIds =
							new List<Guid>() { subscriberUserId }
					};
					ProcessMessage.SendMessage(targetMQName, MSMQLabel.CalendarObjectMsg, msg);
					Logger.LogDebug("Calendar unshared by userId {ownerUserId} with another userId {subscriberUserId}", ownerUserId, subscriberUserId);
				}
				catch (Exception ex)
				{
					// Notification failures are logged and swallowed, so the unshare remains
					// committed even if the subscriber is not told.
					Logger.LogError(ex, "Failed to inform the new subscriber of calendar delete");
				}
			}
		}
	}
}
