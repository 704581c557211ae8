using System;

namespace PELDEBEX.Utils.Common
{
    public static class StringUtils
    {
        /// <summary>True when both strings are equal ignoring case (invariant culture); two nulls are equal.</summary>
        public static bool EqualsInvariant(this string left, string right)
        {
            return string.Equals(left, right, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
