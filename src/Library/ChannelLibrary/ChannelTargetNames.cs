namespace PELDEBEX.Library.ChannelLibrary
{
    /// <summary>
    /// Names of the server tiers a channel or data access targets; each is also a connection string name.
    /// </summary>
    public static class ChannelTargetNames
    {
        public const string EntityServer = "EntityServer";
    }
}
