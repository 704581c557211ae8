using System;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.Library.Version
{
    /// <summary>
    /// A client version (Version.xml of the update packages): its number and package file.
    /// </summary>
    [Serializable]
    public class VersionInfo : XmlDataClass, IComparable<VersionInfo>
    {
        /// <summary>Dotted version number, e.g. "3.90.0.0".</summary>
        public string Version { get; set; }

        /// <summary>File name of the update package of this version.</summary>
        public string PackageName { get; set; }

        public int CompareTo(VersionInfo other)
        {
            if (other == null)
            {
                return 1;
            }

            return Parse(Version).CompareTo(Parse(other.Version));
        }

        private static System.Version Parse(string version)
        {
            return System.Version.TryParse(version, out System.Version parsed) ? parsed : new System.Version(0, 0);
        }
    }
}
