/*
 * Builds the logger factory lazily on first use, under a lock so that only one default factory is
 * created, and hands out loggers from it by type name. The default writes single-line, timestamped
 * console output at the level of the LogLevel setting. Setting Factory replaces it for loggers
 * created afterwards.
 */
using System;
using System.Configuration;
using Microsoft.Extensions.Logging;

namespace PELDEBEX.Utils.Common
{
    /// <summary>
    /// Creates the loggers of the application (console output; level from the "LogLevel" setting).
    /// </summary>
    public static class AppLogger
    {
        private static readonly object FactoryLock = new object();
        private static ILoggerFactory _factory;

        /// <summary>The factory all loggers come from; replaceable (e.g. by tests).</summary>
        public static ILoggerFactory Factory
        {
            get
            {
                if (_factory == null)
                {
                    lock (FactoryLock)
                    {
                        if (_factory == null)
                        {
                            _factory = CreateDefaultFactory();
                        }
                    }
                }

                return _factory;
            }
            set
            {
                _factory = value;
            }
        }

        public static ILogger CreateLogger(Type type)
        {
            // The category is the type's full name; a null type falls back to "PELDEBEX".
            return Factory.CreateLogger(type?.FullName ?? "PELDEBEX");
        }

        private static ILoggerFactory CreateDefaultFactory()
        {
            LogLevel level = LogLevel.Information;
            // An error reading the configuration file leaves the default level instead of stopping
            // logging.
            try
            {
                string configured = ConfigurationManager.AppSettings["LogLevel"];
                // The match ignores case, so "debug" gives Debug; a blank or unknown value keeps
                // Information.
                if (!string.IsNullOrWhiteSpace(configured) && Enum.TryParse(configured, true, out LogLevel parsed))
                {
                    level = parsed;
                }
            }
            catch (ConfigurationErrorsException)
            {
            }

            return LoggerFactory.Create(builder => builder
                .SetMinimumLevel(level)
                .AddSimpleConsole(options =>
                {
                    options.SingleLine = true;
                    options.TimestampFormat = "yyyy-MM-dd HH:mm:ss ";
                }));
        }
    }
}
