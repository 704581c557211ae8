namespace PELDEBEX.ServerCluster.License
{
    /// <summary>
    /// The licensed features of the client.
    /// </summary>
    public enum ClientFeatureType
    {
        None = 0,
        Backup,
        CallRecording,
        MobileSync,
        QBOSync
    }
}
