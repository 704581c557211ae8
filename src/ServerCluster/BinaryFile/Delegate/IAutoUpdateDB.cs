using PELDEBEX.Library.Version;

namespace PELDEBEX.ServerCluster.BinaryFile.Delegate
{
    /// <summary>
    /// Remote contract of the client auto-update: newer version, package path, download test.
    /// </summary>
    public interface IAutoUpdateDB
    {
        /// <summary>The version on the server when it is newer than <paramref name="current"/>, else null.</summary>
        VersionInfo CheckVersionInfo(VersionInfo current);

        /// <summary>
        /// The package name is passed as given and resolved on the server.
        /// </summary>
        string GetPackagePath(string package);

        /// <summary>
        /// The whole array is returned in a single remote reply.
        /// </summary>
        byte[] DownloadTest(int size);
    }
}
