/*
 * Polls for tasks with pending reminders on a background thread and sends them. Email reminders
 * become one plain-text mail per recipient, queued to the email gateway, after which the task's
 * email reminder is removed. System reminders become a notice message queued to the message
 * server. Start launches the loop and Stop sets a flag that the loop checks between passes. Each
 * pass handles the email query first, then the system query, then sleeps one minute.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using PELDEBEX.ServerCluster.Core;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Message.Delegate;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Server;
using PELDEBEX.Utils.Common;
using EmailAccount = PELDEBEX.ServerCluster.Module.EmailAccount;

namespace PELDEBEX.ServerCluster.Application
{
    public class TaskReminderManager : ReminderManagerBase
    {
        private readonly ITaskService _taskService;
        private static readonly ILogger Logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        /// <summary>
        /// Written by Stop and read by the loop on another thread; the loop checks it only at the
        /// top of each pass.
        /// </summary>
        private bool _isStopped;
        private Thread _processThread;

        public TaskReminderManager(ITaskService taskService, IAccountService accountService) : base(accountService)
        {
            _taskService = taskService ?? throw new ArgumentNullException(nameof(taskService));
        }

        public void Start()
        {
            _isStopped = false;
            _processThread = new Thread(Process)
            {
                IsBackground = true,
                Name = "Task Reminder Manager"
            };
            _processThread.Start();
        }

        public void Stop()
        {
            // Neither waits for nor interrupts the thread: a pass in progress finishes and the
            // sleep runs out before the loop exits.
            _isStopped = true;
        }

        private void Process()
        {
            while (!_isStopped)
            {
                // One try covers both queries, so an exception from any single task ends the whole
                // pass, skipping the remaining email tasks and all system reminders until the next
                // pass.
                try {
                        //邮件提醒
                        var emailReminderTasks = _taskService.GetPendingNotifyTasks(ReminderType.EmailReminder);
                        foreach (var task in emailReminderTasks)
                        {
                            SendEmailReminder(task);
                        }

                        //系统消息提醒
                        var systemReminderTasks = _taskService.GetPendingNotifyTasks(ReminderType.SystemReminder);
                        foreach (var task in systemReminderTasks)
                        {
                            SendSystemMessageReminder(task);
                        }
                } catch(Exception ex) { 
                    Logger.LogError(ex, "任务提醒报错");
                }
                finally
                {
                    // 1*60*1000 = 60000 ms; the sleep sits in finally so a failing pass still
                    // waits a minute instead of retrying at once.
                    Thread.Sleep(1*60*1000);
                }
            }
        }

        private void SendSystemMessageReminder(Module.Task task)
        {
           
            var userIds = task.Assignees.Select((e)=> e.User.Id).ToList();
            if(userIds.Count == 0)
            {
                userIds.Add(task.OwnerId); // 如果没有负责人，则使用创建者
            }
            var taskMessage = new TaskMessage(new TaskListView(task), EntityMessageType.SystemReminder);
            var eventArgs = new MessageEventArgs(MessageType.NoticeMessage, taskMessage);
            eventArgs.ToUserIds = userIds;

            // This text is not stored in eventArgs; it is passed only as the second argument of
            // SendMessage.
            string logInfo = string.Format("收到未知消息类型的发送消息请求，Type：{0}, AdditionType:{1}", MessageType.NoticeMessage, EntityMessageType.SystemReminder);
            ProcessMessage.SendMessage(Constants.ToMessageServerMsmqName, logInfo, eventArgs);
        }

        private void SendEmailReminder(Module.Task task)
        {
            // 生成提醒内容
            string emailContent = GenerateReminderContent(task);

            // 获取用户信息
            var userIds = GetAssignedUserIds(task);
            // The account lists are loaded once per task and reused to resolve the sender and
            // every recipient address.
            IList<EmailAccount> emailAccounts = GetEmailAccounts();
            IList<Microsoft365Account> microsoft365Accounts = GetMicrosoft365Accounts();
            IList<GoogleAccount> googleAccounts = GetGoogleAccounts();
            var fromAddress = GetUserEmailAddress(emailAccounts, microsoft365Accounts, googleAccounts, task.OwnerId);

            // 发送邮件
            foreach (var userId in userIds)
            {
                // User ids are not deduplicated, so an assignee listed twice gets two mails.
                var toAddress = GetUserEmailAddress(emailAccounts, microsoft365Accounts, googleAccounts, userId);
                var mail = new MailMsgShort
                {
                    Subject = "任务提醒：" + task.Subject,
                    Body = emailContent,
                    From = fromAddress,
                    To = toAddress,
                    EmailBodyType = EmailBodyType.Text
                };
                var mailEventArgs = new MessageEventArgs(mail);
                ProcessMessage.SendMessage(Constants.ToEmailGatewayServerMsmqName, "发送任务提醒邮件", mailEventArgs);
            }

            // 移除任务的邮件提醒
            TaskReminder reminder = task.EmailReminder;
            _taskService.RemoveReminder(reminder);
        }

        private IList<Guid> GetAssignedUserIds(Module.Task task)
        {
            var userIds = task.Assignees.Select(e => e.User.Id).ToList();
            // Falls back to the owner when there are no assignees, e.g. no assignees and OwnerId X
            // gives [X], the same rule as in SendSystemMessageReminder.
            if (userIds.Count == 0)
            {
                userIds.Add(task.OwnerId);
            }
            return userIds;
        }

        private static string GenerateReminderContent(Module.Task task)
        {
            DateTime startDate = task.StartDate;
            DateTime endDate = task.EndDate;
            // The daylight or standard zone name comes from the start date only and is printed
            // once after both times.
            string daylightTime = TimeZoneInfo.Local.IsDaylightSavingTime(startDate.ToLocalTime()) ? TimeZoneInfo.Local.DaylightName : TimeZoneInfo.Local.StandardName;

            var contentBuilder = new StringBuilder();
            contentBuilder.Append("任务主题：" + task.Subject + "。");
            // ToShortTimeString drops the date, so only times of day appear, and ToLocalTime
            // treats a DateTime of unspecified kind as UTC.
            contentBuilder.Append("任务开始时间：" + startDate.ToLocalTime().ToShortTimeString() + "，");
            contentBuilder.Append("任务结束时间：" + endDate.ToLocalTime().ToShortTimeString() + "。(" + daylightTime + ")");

            return contentBuilder.ToString();
        }
    }
}
