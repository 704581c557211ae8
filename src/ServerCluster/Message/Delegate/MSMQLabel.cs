namespace PELDEBEX.ServerCluster.Message.Delegate
{
    /// <summary>
    /// Labels of queued messages.
    /// </summary>
    public static class MSMQLabel
    {
        public const string CalendarObjectMsg = "Calendar change";
    }
}
