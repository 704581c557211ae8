/*
 * Remotely hosted endpoints for measuring a client's link: download returns random bytes, upload
 * accepts a payload, and ping is an empty round trip.
 */
using System;

using System.Runtime.Remoting; 
using PELDEBEX.Utils.Common;
using PELDEBEX.ServerCluster.Client;

namespace PELDEBEX.ServerCluster.Application.BandwidthTest
{
    public class BandwidthTest : MarshalByRefObject, IBandwidthTest
    {
        private FastRandom random;

        public BandwidthTest()
        {
            random = new FastRandom();
        }

        public byte[] DownloadTest(int size)
        {
            // Sizes up to 1048576 bytes pass; a negative size fails when the array is allocated.
            if (size > 1048576) //1MB
                throw new ApplicationException("BandInvalidTestSize");

            var data = new byte[size];
            random.NextBytes(data);
            return data;
        }

        public void UploadTest(byte[] data)
        {
            if (data.Length > 1048576) //1MB
                throw new ApplicationException("BandInvalidTestSize");
        }

        public void PingTest()
        {
        }

        /// <summary>
        /// Returning null gives this remoted object a lease that never expires.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
