/*
 * Lock takes the monitor with a timeout and returns a value whose Dispose releases it; if the
 * timeout passes it throws LockTimeoutException instead of blocking forever.
 */
using System;
using System.Threading;

namespace PELDEBEX.Utils.Common
{
    /// <summary>
    /// A <c>lock</c> that gives up after a timeout instead of waiting forever:
    /// <c>using (TimedLock.Lock(obj)) { ... }</c>.
    /// </summary>
    public struct TimedLock : IDisposable
    {
        private static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Null in default(TimedLock) and after Dispose, so disposing such a value does nothing.
        /// </summary>
        private object _target;

        private TimedLock(object target)
        {
            _target = target;
        }

        public static TimedLock Lock(object target)
        {
            return Lock(target, DefaultTimeout);
        }

        public static TimedLock Lock(object target, TimeSpan timeout)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            // Monitor is reentrant: the owning thread gets in again at once, and each Lock then
            // needs its own Dispose.
            if (!Monitor.TryEnter(target, timeout))
            {
                throw new LockTimeoutException("The lock could not be taken within " + timeout + ".");
            }

            return new TimedLock(target);
        }

        public void Dispose()
        {
            if (_target != null)
            {
                Monitor.Exit(_target);
                _target = null;
            }
        }
    }
}
