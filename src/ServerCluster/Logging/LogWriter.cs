/*
 * Prefixes each message with the local time, to the millisecond, and writes it through the
 * application logger. Entrance messages go at debug level, and every other priority goes at
 * information level.
 */
using System;
using System.Globalization;
using Microsoft.Extensions.Logging;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Logging
{
    /// <summary>
    /// The older logging entry point: writes a time-stamped line to the application log.
    /// </summary>
    public static class LogWriter
    {
        private static readonly ILogger Logger = AppLogger.CreateLogger(typeof(LogWriter));

        public static void WriteLogWithTimeString(string message, LogPriority priority)
        {
            // The invariant culture keeps the stamp's format independent of the server's regional
            // settings.
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + message;
            if (priority == LogPriority._Entrance)
            {
                Logger.LogDebug("{Line}", line);
            }
            else
            {
                Logger.LogInformation("{Line}", line);
            }
        }
    }
}
