using System;

namespace PELDEBEX.Utils.Common
{
    public static class DateTimeExtensions
    {
        /// <summary>True when the date is not set (default value).</summary>
        public static bool IsDefault(this DateTime value)
        {
            return value == default(DateTime);
        }

        /// <summary>True when the date is null or not set (default value).</summary>
        public static bool IsDefault(this DateTime? value)
        {
            return !value.HasValue || value.Value == default(DateTime);
        }
    }
}
