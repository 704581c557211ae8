/*
 * Runs a background loop that, once a minute, loads upcoming calendar reminders and handles each
 * by its type. For email reminders it queues an HTML email from the calendar owner to the
 * organizer on the email gateway queue, then deletes the reminder. Screen reminders go to a method
 * with an empty body. InstanceOf gives one shared instance. Start creates the worker thread, and
 * Stop sets a flag that the loop checks only between passes.
 */
using System.Linq;
using System.Collections.Generic;
using System.Text;
using Microsoft.Extensions.Logging;
using PELDEBEX.ServerCluster.Server;
using PELDEBEX.ServerCluster.Core;
using PELDEBEX.ServerCluster.Calendar;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.Utils.Common;
using PELDEBEX.ServerCluster.Message.Delegate;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Application
{
    public class CalendarReminderManager : ReminderManagerBase
    {
        private static readonly ILogger Logger = AppLogger.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly object InstanceLocker = new object();
        private static CalendarReminderManager _instance;
        /// <summary>
        /// Process reads this at the top of each pass, so after Stop the loop can still finish its
        /// current sleep of up to a minute.
        /// </summary>
        private bool _isStopped;
        private System.Threading.Thread _thread;
        public void Start()
        {
            _isStopped = false;
            // A background thread does not keep the process alive at shutdown.
            _thread = new System.Threading.Thread(Process)
            {
                IsBackground = true,
                Name = "Reminder Manager"
            };
            _thread.Start();
        }

        public void Stop()
        {
            _isStopped = true;
        }

        private void Process()
        {
            while (!_isStopped)
            {
                // An exception from any reminder ends the whole pass, so the reminders after it
                // wait for the next pass; the exception is logged only at debug level.
                try
                {
                    IList<CalendarReminder> reminders = GetUpcomingReminders();
                    foreach (CalendarReminder reminder in reminders)
                    {
                        if (reminder.ReminderType == ReminderType.Email)
                        {
                            HandleEmailReminder(reminder);
                        }
                        else if (reminder.ReminderType == ReminderType.Screen)
                        {
                            HandleScreenReminder();
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    Logger.LogDebug(ex, "What is happened in here?");
                }
                finally
                {
                    // The sleep sits in finally, so a failing pass also waits 60 seconds before it
                    // retries instead of looping tightly.
                    System.Threading.Thread.Sleep(60000);
                }
            }
        }

        private static IList<CalendarReminder> GetUpcomingReminders()
        {
            // The Access is disposed as soon as the list has been read, and each handler opens its
            // own.
            using (Access access = Access.NewAccess())
            {
                return ReminderOps.GetUpcomingReminders(access);
            }
        }
        private void HandleEmailReminder(Reminder reminder)
        {
            using (Access access = Access.NewAccess())
            {
                PELDEBEX.ServerCluster.Calendar.Calendar calendar = EntityDao<PELDEBEX.ServerCluster.Calendar.Calendar>.Read(access, reminder.CalendarId);
                // A missing calendar or an empty organizer returns before the delete, so the
                // reminder is left in the store.
                if (string.IsNullOrEmpty(calendar?.Organizer)) return;

                // The sender comes from the owner's account lookup in the base class and can be an
                // empty string.
                PELDEBEX.ServerCluster.Core.MessageEventArgs msgEvent = new MessageEventArgs(new MailMsgShort()
                {
                    Subject = "Reminder: " + calendar.Subject,
                    Body = BuildMessageBody(calendar),
                    From = GetUserEmailAddress(calendar.OwnerId),
                    To = calendar.Organizer,
                    EmailBodyType = EmailBodyType.Html
                });
                ProcessMessage.SendMessage(PELDEBEX.Utils.Common.Constants.ToEmailGatewayServerMsmqName, "额_ReminderManager_EmailHandler", msgEvent);

                // The delete runs only after SendMessage returns; if queuing throws, the reminder
                // stays.
                EntityDao<Reminder>.Delete(access, reminder.Id);
            }
        }

        private static string BuildMessageBody(PELDEBEX.ServerCluster.Calendar.Calendar c)
        {
            System.DateTime startTime = c.StartTime;
            System.DateTime endTime = c.EndTime;
            string location = c.Location;

            StringBuilder builder = new StringBuilder();

            // Start and end times are converted to the server's local time and show only the time
            // of day; location is inserted into the HTML as it is.
            builder.Append("<b>Activity Time:  </b><span style='color:#C55F1D;'>" + startTime.ToLocalTime().ToShortTimeString() + "_*_ </span>" + endTime.ToLocalTime().ToShortTimeString() + "<br>");
            builder.Append("<b>Location:  </b>" + location + "<br>");

            return builder.ToString();
        }

        private static void HandleScreenReminder()
        {

        }

        /// <summary>
        /// Only the first call's accountService is used, because later calls return the existing
        /// instance and ignore the argument.
        /// </summary>
        public static CalendarReminderManager InstanceOf(IAccountService accountService)
        {
            lock (InstanceLocker)
            {
                if (_instance == null)
                {
                    _instance = new CalendarReminderManager(accountService);
                }
            }
            return _instance;
        }
        private CalendarReminderManager(IAccountService accountService) : base(accountService)
        {

        }
    }
}
