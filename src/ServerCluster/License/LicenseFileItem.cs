using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.License
{
    /// <summary>
    /// The content of the licence file: product, serial number, expiry, user limit and the number of users
    /// licensed for each feature.
    /// </summary>
    [Serializable]
    public class LicenseFileItem
    {
        public LicenseFileItem()
        {
            FeatureLicenses = new Dictionary<ClientFeatureType, int>();
        }

        public DateTime ExpiryDate { get; set; }

        public string SerialNumber { get; set; }

        public string StoreUrl { get; set; }

        public LicenseProduct Product { get; set; }

        public int UserUpperLimit { get; set; }

        public bool IsOffline { get; set; }

        /// <summary>Number of users licensed for each feature.</summary>
        public Dictionary<ClientFeatureType, int> FeatureLicenses { get; set; }

        /// <summary>
        /// Whether every user (<see cref="UserUpperLimit"/>) is licensed for the feature: true for all, false
        /// for none, null for part of them; <paramref name="missingLicense"/> is the number of users without.
        /// </summary>
        public bool? HasLicense(ClientFeatureType featureType, out int missingLicense)
        {
            int licensed;
            if (FeatureLicenses == null || !FeatureLicenses.TryGetValue(featureType, out licensed) || licensed <= 0)
            {
                missingLicense = Math.Max(UserUpperLimit, 0);
                return false;
            }

            if (licensed >= UserUpperLimit)
            {
                missingLicense = 0;
                return true;
            }

            missingLicense = UserUpperLimit - licensed;
            return null;
        }
    }
}
