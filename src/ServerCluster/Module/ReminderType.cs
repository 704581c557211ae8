namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>
    /// How a reminder reaches its user: by e-mail or on the screen (a system pop-up).
    /// </summary>
    public enum ReminderType
    {
        None = 0,
        Email = 1,
        Popup = 2,
        EmailReminder = Email,
        SystemReminder = Popup,
        Screen = Popup
    }
}
