/*
 * Carries a client's licence: the terms copied from a licence file, the features granted, and
 * per-feature shortfall flags and counts. The parameterless constructor leaves only an empty
 * feature list. The other constructor also copies the file's terms. The remaining flags and counts
 * keep their defaults until they are set through their properties.
 */
using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.License
{
    /// <summary>
    /// The licence of a client: the licence file's terms and the features the user may use.
    /// </summary>
    [Serializable]
    public class ClientLicense
    {
        public ClientLicense()
        {
            ClientFeatureTypes = new List<ClientFeatureType>();
        }

        public ClientLicense(LicenseFileItem licenseFileItem, List<ClientFeatureType> clientFeatureTypes)
        {
            // A null feature list becomes an empty one, so ClientFeatureTypes is not null after
            // either constructor.
            ClientFeatureTypes = clientFeatureTypes ?? new List<ClientFeatureType>();
            if (licenseFileItem == null)
            {
                // Without a licence file, the terms keep their defaults: DateTime.MinValue expiry,
                // null strings, a zero user limit and not offline.
                return;
            }

            ExpiryDate = licenseFileItem.ExpiryDate;
            SerialNumber = licenseFileItem.SerialNumber;
            StoreUrl = licenseFileItem.StoreUrl;
            // A file with no product gives a null ProductName instead of throwing.
            ProductName = licenseFileItem.Product?.Name;
            UserUpperLimit = licenseFileItem.UserUpperLimit;
            IsOffline = licenseFileItem.IsOffline;
        }

        public List<ClientFeatureType> ClientFeatureTypes { get; set; }

        public bool Expried { get; set; }

        public DateTime ExpiryDate { get; set; }

        public string SerialNumber { get; set; }

        public string StoreUrl { get; set; }

        public string ProductName { get; set; }

        public int UserUpperLimit { get; set; }

        public bool IsOffline { get; set; }

        public bool IsPartialBackupLicense { get; set; }

        public int MissingBackupLicense { get; set; }

        public bool IsPartialCallRecordingLicense { get; set; }

        public int MissingCallRecordingLicense { get; set; }

        public bool HasMobileLicense { get; set; }
    }
}
