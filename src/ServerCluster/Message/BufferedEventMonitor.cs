/*
 * Runs a background thread that, each second, takes the buffered events of all its sources and
 * hands them to the target in one Deliver call. Only the first Start creates the thread, which
 * then loops for the life of the process. A failure in one round is logged, and the loop goes on
 * with the next round.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Microsoft.Extensions.Logging;
using PELDEBEX.ServerCluster.Core;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Message
{
    /// <summary>
    /// Every interval, takes the events of its sources and hands them to its target, on a thread of its own.
    /// </summary>
    public class BufferedEventMonitor : IBufferedEventMonitor
    {
        private static readonly ILogger Logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private static readonly TimeSpan Interval = TimeSpan.FromSeconds(1);

        private readonly string _name;
        private readonly IBufferedEventTarget _target;
        private readonly IList<IBufferedEventSource> _sources;
        /// <summary>
        /// 0 until the first Start, then 1. The atomic swap lets just one of several concurrent
        /// calls start the thread.
        /// </summary>
        private int _started;

        public BufferedEventMonitor(string name, IBufferedEventTarget target, IList<IBufferedEventSource> sources)
        {
            _name = name;
            _target = target ?? throw new ArgumentNullException(nameof(target));
            // A null list means no sources, so the thread runs but never delivers.
            _sources = sources ?? new List<IBufferedEventSource>();
        }

        public void Start()
        {
            if (Interlocked.Exchange(ref _started, 1) == 1)
            {
                return;
            }

            new Thread(Run) { IsBackground = true, Name = _name }.Start();
        }

        /// <summary>Moves the events gathered so far from the sources to the target.</summary>
        private void Flush()
        {
            var events = new List<MessageEventArgs>();
            foreach (IBufferedEventSource source in _sources)
            {
                IList<MessageEventArgs> taken = source?.TakeEvents();
                if (taken != null)
                {
                    events.AddRange(taken);
                }
            }

            // Rounds with no events do not call the target.
            if (events.Count > 0)
            {
                _target.Deliver(events);
            }
        }

        private void Run()
        {
            while (true)
            {
                try
                {
                    Flush();
                }
                catch (Exception ex)
                {
                    // Events taken in a failed round are not put back, so they are not delivered
                    // later.
                    Logger.LogError(ex, "Event monitor {Name}: the events could not be passed on.", _name);
                }

                Thread.Sleep(Interval);
            }
        }
    }
}
