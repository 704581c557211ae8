using System;
using System.Configuration;
using System.Net;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.License
{
    /// <summary>
    /// The installation's licence as the licence server (appSettings <c>LicenseServerUrl</c>) states it. When the
    /// server refuses or cannot be reached there is no licence: an empty licence that has expired.
    /// </summary>
    public class LicenseProxy : ILicenseProxy
    {
        private static readonly ILogger Logger = AppLogger.CreateLogger(typeof(LicenseProxy));

        public LicenseFileItem GetLicenseFileItem()
        {
            string url = ConfigurationManager.AppSettings["LicenseServerUrl"] + "licence";
            try
            {
                using (var client = new WebClient())
                {
                    return JsonConvert.DeserializeObject<LicenseFileItem>(client.DownloadString(url));
                }
            }
            catch (WebException ex)
            {
                Logger.LogWarning("The licence server {Url} gave no licence: {Reason}", url, ex.Message);
                return new LicenseFileItem { Product = new LicenseProduct() };
            }
        }

        public bool HasQuickBookOnlineLicense()
        {
            return GetLicenseFileItem().HasLicense(ClientFeatureType.QBOSync, out int missing) != false;
        }

        public bool IsLicenseExpired()
        {
            return GetLicenseFileItem().ExpiryDate < DateTime.Now;
        }
    }
}
