/*
 * Polls every minute for opportunities whose reminders are due, asking IOpportunityService for the
 * email ones first and then the popup ones. For email, it queues one HTML email per recipient on
 * the email gateway queue and then removes the opportunity's email reminder. For popup, it queues
 * a single OpportunityMessage addressed to all recipients on the message server queue. Recipients
 * are the assignees' user ids, or the owner alone when there are none. Addresses come from the
 * base class lookup. Start and Stop control one background thread through a flag checked between
 * passes.
 */
using System.Linq;
using System.Collections.Generic;
using System.Text;
using Microsoft.Extensions.Logging;
using PELDEBEX.Utils.Common;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Core;
using PELDEBEX.ServerCluster.Server;
using PELDEBEX.ServerCluster.Message.Delegate;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Application
{
    public class OpportunityReminderManager : ReminderManagerBase
    {
        private readonly IOpportunityService _opportunityService;
        private static readonly ILogger Logger = AppLogger.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Both services are required, and a null one throws ArgumentNullException here.
        /// </summary>
        public OpportunityReminderManager(IOpportunityService opportunityService, IAccountService accountService) : base(accountService)
        {
            if (opportunityService == null) throw new System.ArgumentNullException("opportunityService");
            _opportunityService = opportunityService;
        }

        /// <summary>
        /// Set only by Start and Stop, and read by Process before each pass.
        /// </summary>
        private bool _isStopped;
        private System.Threading.Thread _thread;

        public void Start()
        {
            _isStopped = false;
            _thread = new System.Threading.Thread(Process)
            {
                IsBackground = true,
                Name = "Opportunity Reminder Manager"
            };
            _thread.Start();
        }

        public void Stop()
        {
            _isStopped = true ;
        }

        private void Process()
        {
            while (!_isStopped)
            {
                try
                {
                    // Email reminders run before popups, so an exception while sending email skips
                    // every popup reminder in that pass.
                    foreach (Module.Opportunity t in _opportunityService.GetPendingNotifyOpportunities(ReminderType.Email))
                    {
                        HandleEmailReminder(t);
                    }
                    foreach (Module.Opportunity t in _opportunityService.GetPendingNotifyOpportunities(ReminderType.Popup))
                    {
                        SendReminderMessage(t);
                    }
                }
                catch (System.Exception ex)
                {
                    // Unlike the calendar loop, failures here are logged at error level.
                    Logger.LogError(ex, "What is happened in here?");
                }
                finally
                {
                    // The sleep sits in finally, so a failed pass also waits 60 seconds.
                    System.Threading.Thread.Sleep(60000);
                }
            }
        }

        private void SendReminderMessage(Module.Opportunity o)
        {
            // One id per assignee entry, so a user listed twice is sent twice; with no assignees
            // the list becomes just OwnerId.
            IList<System.Guid> sendUserIdList = o.Assignees.Select(e => e.User.Id).ToList<System.Guid>();
            if (sendUserIdList.Count == 0)
            {
                sendUserIdList.Add(o.OwnerId);
            }

            OpportunityMessage opportunityMessage = new OpportunityMessage(new OpportunityListView(o), EntityMessageType.OpportunityReminder);
            MessageEventArgs eventArgs = new MessageEventArgs(MessageType.Opportunity, opportunityMessage)
            {
                ToUserIds = sendUserIdList
            };
            // This string is a label naming the sender for the queue call, not an email address.
            string from = string.Format("From OpportunityReminderManager (MessageType = {0}, MessageActionType = {1})", MessageType.Opportunity,EntityMessageType.OpportunityReminder);
            ProcessMessage.SendMessage(PELDEBEX.Utils.Common.Constants.ToMessageServerMsmqName,from, eventArgs);
        }
        private void HandleEmailReminder(Module.Opportunity o)
        {

            // Built first, so a missing FollowUpDate throws before any email is queued, and the
            // exception reaches Process.
            string emailBody = BuildEmailBody(o);
            IList<System.Guid> userIds = GetRecipientUserIds(o);

            // All three account lists are loaded once per opportunity and reused for the sender
            // and for every recipient lookup.
            IList<PELDEBEX.ServerCluster.Module.EmailAccount> emailAccounts = GetEmailAccounts();
            IList<PELDEBEX.ServerCluster.Module.Microsoft365Account> microsoft365Accounts = GetMicrosoft365Accounts();
            IList<PELDEBEX.ServerCluster.Module.GoogleAccount> googleAccounts = GetGoogleAccounts();

            string fromEmailAddress = GetUserEmailAddress(emailAccounts, microsoft365Accounts, googleAccounts, o.OwnerId);
            foreach (System.Guid userId in userIds)
            {
                // An empty string comes back for a user with no accounts, and the email is queued
                // anyway.
                string toEmailAddress = GetUserEmailAddress(emailAccounts, microsoft365Accounts, googleAccounts, userId);
                PELDEBEX.ServerCluster.Core.MessageEventArgs msgEvent = new MessageEventArgs(new MailMsgShort()
                {
                    Subject = "Reminder: " + o.Name,
                    Body = emailBody,
                    From = fromEmailAddress,
                    To = toEmailAddress,
                    EmailBodyType = EmailBodyType.Html
                });
                ProcessMessage.SendMessage(PELDEBEX.Utils.Common.Constants.ToEmailGatewayServerMsmqName, "额_ReminderManager_EmailHandler", msgEvent);
            }
            // The removal happens only after every recipient's email has been queued; a throw
            // mid-loop leaves the reminder, so it can be found and sent again on a later pass.
            OpportunityReminder reminder = o.EmailReminder;
            _opportunityService.RemoveReminder(reminder);
        }

        private IList<System.Guid> GetRecipientUserIds(Module.Opportunity o)
        {
            IList<System.Guid> sendUserIdList = o.Assignees.Select(e => e.User.Id).ToList<System.Guid>();
            if (sendUserIdList.Count == 0)
            {
                sendUserIdList.Add(o.OwnerId);
            }
            return sendUserIdList;
        }

        private static string BuildEmailBody(Module.Opportunity o)
        {
            StringBuilder bodyBuilder = new StringBuilder();

            // Without a follow-up date there is no time to put in the body, so the whole email
            // reminder fails.
            if (!o.FollowUpDate.HasValue)
            {
                throw new System.ApplicationException("Follow Up Date Cannot Be Empty.");
            }

            System.DateTime followUpDate = o.FollowUpDate.Value;
            // The zone name is picked by whether the follow-up time, in local time, falls in
            // daylight saving time.
            string localTimeZoneDetail = System.TimeZoneInfo.Local.IsDaylightSavingTime(followUpDate.ToLocalTime()) ?
                System.TimeZoneInfo.Local.DaylightName : System.TimeZoneInfo.Local.StandardName;
            // The opportunity name is inserted into the HTML as it is.
            bodyBuilder.Append("<b><font>" + o.Name + "</font></b>&nbsp;&nbsp;Planning schedule on:  <font color=#E4801B>"
                + followUpDate.ToLocalTime().ToShortDateString() + " "
                + followUpDate.ToLocalTime().ToShortTimeString()
                + "(" + localTimeZoneDetail + ")" + "</font></b>.");

            return bodyBuilder.ToString();
        }
    }
}
