namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>
    /// Remote contract of the bandwidth test.
    /// </summary>
    public interface IBandwidthTest
    {
        byte[] DownloadTest(int size);

        void UploadTest(byte[] data);

        void PingTest();
    }
}
