namespace PELDEBEX.ServerCluster.Message.Delegate
{
    /// <summary>
    /// What a message to the clients (or to the e-mail gateway) is about.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Values follow declaration order, so inserting a member renumbers the ones after it.
        /// </summary>
        None = 0,
        ClientLogin,
        NoticeMessage,
        Category,
        CalendarClientMsg,
        ServerSetting,
        Opportunity,
        Email,
        ItemNew,
        Shared,
        Unshared,
        Reminder,
        ReminderDismissed,
        ReminderSnoozed
    }
}
