/*
 * Times a block from construction to Dispose and logs the elapsed milliseconds at debug level
 * through one shared logger.
 */
using System;
using System.Diagnostics;
using Microsoft.Extensions.Logging;

namespace PELDEBEX.Utils.Common
{
    /// <summary>
    /// Logs how long a block took: <c>using (new MeasureExecutionTime("Loading ...")) { ... }</c>.
    /// </summary>
    public sealed class MeasureExecutionTime : IDisposable
    {
        private static readonly ILogger Logger = AppLogger.CreateLogger(typeof(MeasureExecutionTime));

        private readonly string _name;
        private readonly Stopwatch _stopwatch;

        public MeasureExecutionTime(string name)
        {
            _name = name;
            _stopwatch = Stopwatch.StartNew();
        }

        public void Dispose()
        {
            // The first Dispose stops the watch, so later Dispose calls log nothing and each
            // instance logs once.
            if (_stopwatch.IsRunning)
            {
                _stopwatch.Stop();
                Logger.LogDebug("{Name} took {Milliseconds} ms.", _name, _stopwatch.ElapsedMilliseconds);
            }
        }
    }
}
