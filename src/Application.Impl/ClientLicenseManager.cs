/*
 * Serves license data to remote clients by merging a user's stored license with values read from
 * the license file through the license proxy. For a user with a stored license, GetUserLicense
 * overwrites the expiry, serial number, store, product, user limit, offline and per-feature fields
 * with file and proxy values. It then adds or removes the QBOSync feature according to the proxy's
 * online-sync check. A user with no stored license gets a license built from the file item with an
 * empty feature list.
 */
using System;
using Microsoft.Extensions.Logging;
using PELDEBEX.ServerCluster.License;
using PELDEBEX.ServerCluster.Login;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// Provide Client license File information to Client.
    /// </summary>
    public class ClientLicenseManager : MarshalByRefObject, IUserLicense
    {
        private readonly IUserLicenseService _userLicenseService;
        private readonly ILicenseProxy _licenseProxy;

        private static readonly ILogger _logger =  AppLogger.CreateLogger(System.Reflection.MethodInfo.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientLicenseManager" /> class.
        /// </summary>
        public ClientLicenseManager(IUserLicenseService userLicenseService, ILicenseProxy licenseProxy)
        {
            _userLicenseService = userLicenseService;
            _licenseProxy = licenseProxy;
        }

        /// <summary>
        /// Obtain client license item with specific user identifier.
        /// </summary>
        /// <param name="userId">user identifier</param>       
        /// <returns>client license item</returns>
        public ClientLicense GetUserLicense(Guid userId)
        {
            _logger.LogDebug("--> GetUserLicense(userId)");
            // A null result means the user has no stored license and sends control to the fallback
            // branch below.
            var userLicense = _userLicenseService.LoadByUserId(userId);
            var licenseFileItem = _licenseProxy.GetLicenseFileItem();
            bool hasQBLicense = _licenseProxy.HasQuickBookOnlineLicense();
            ClientLicense license;
            if (userLicense != null) {
                license = userLicense.ClientLicense;
                license.Expried = _licenseProxy.IsLicenseExpired();

                license.ExpiryDate = licenseFileItem.ExpiryDate;
                license.SerialNumber = licenseFileItem.SerialNumber;
                license.StoreUrl = licenseFileItem.StoreUrl;
                license.ProductName = licenseFileItem.Product.Name;
                license.UserUpperLimit = licenseFileItem.UserUpperLimit;
                license.IsOffline = licenseFileItem.IsOffline;

                int missingLicense;
                // HasLicense returns a nullable bool, and null is read as only part of the users
                // being covered. The shortfall count comes back through missingLicense, which is
                // then reused for the next feature.
                license.IsPartialBackupLicense = licenseFileItem.HasLicense(ClientFeatureType.Backup, out missingLicense) == null;
                license.MissingBackupLicense = missingLicense;

                license.IsPartialCallRecordingLicense = licenseFileItem.HasLicense(ClientFeatureType.CallRecording, out missingLicense) == null;
                license.MissingCallRecordingLicense = missingLicense;

                // A null result counts as no mobile license here, because GetValueOrDefault turns
                // null into false.
                license.HasMobileLicense = licenseFileItem.HasLicense(ClientFeatureType.MobileSync, out missingLicense).GetValueOrDefault();

                // The Contains checks keep QBOSync in the list at most once when adding, and skip
                // the Remove when it is already absent.
                if (hasQBLicense)
                {
                    if (!license.ClientFeatureTypes.Contains(ClientFeatureType.QBOSync))
                    {
                        license.ClientFeatureTypes.Add(ClientFeatureType.QBOSync);
                    }
                }
                else
                {
                    if (license.ClientFeatureTypes.Contains(ClientFeatureType.QBOSync))
                    {
                        license.ClientFeatureTypes.Remove(ClientFeatureType.QBOSync);
                    }
                }
            }
            else {
                // None of the fields assigned in the branch above, including the expiry flag,
                // feature coverage and QBOSync, are set here. The license carries only what the
                // constructor takes from the file item and the empty feature list.
                license = new ClientLicense(licenseFileItem, new System.Collections.Generic.List<ClientFeatureType>());
            }

            return license;
        }

        /// <summary>
        /// Get license file item
        /// </summary>
        /// <returns>License File item</returns>
        public LicenseFileItem GetLicenseFileItem()
        {
            return _licenseProxy.GetLicenseFileItem();
        }

        /// <summary>
        /// Returns null so that the remoting lease of this instance never expires.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
