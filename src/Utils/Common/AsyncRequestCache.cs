/*
 * Runs requests on long-running background tasks and keeps each one under a new Guid until it is
 * ended. BeginRun and BeginRunAction wrap the work into one shape and start it. GetProgress and
 * Cancel reach a running request by id, and EndRun waits for it, removes it, and returns its
 * result or rethrows its failure. Each request keeps its progress, result and error behind its own
 * lock and signals an event when it finishes.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace PELDEBEX.Utils.Common
{
    /// <summary>In-memory, thread-safe <see cref="IAsyncRequestCache"/>.</summary>
    public class AsyncRequestCache : IAsyncRequestCache
    {
        private static readonly ILogger Logger = AppLogger.CreateLogger(typeof(AsyncRequestCache));

        /// <summary>
        /// A request stays here from Start until an EndRun removes it; one that is never ended
        /// stays for the life of the cache.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, Request> _requests = new ConcurrentDictionary<Guid, Request>();

        public Guid BeginRun<TResult>(Func<IProgress<AsyncRequestProgress>, CancellationToken, TResult> run)
        {
            if (run == null)
            {
                throw new ArgumentNullException(nameof(run));
            }

            // The typed result is boxed to object so Start handles one shape; EndRun<TResult>
            // casts it back.
            return Start((progress, token) => run(progress, token));
        }

        public Guid BeginRun<T1, T2, T3, T4, TResult>(Func<T1, T2, T3, T4, IProgress<AsyncRequestProgress>, CancellationToken, TResult> run, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            if (run == null)
            {
                throw new ArgumentNullException(nameof(run));
            }

            return Start((progress, token) => run(arg1, arg2, arg3, arg4, progress, token));
        }

        public Guid BeginRunAction(Action<IProgress<AsyncRequestProgress>, CancellationToken> run)
        {
            if (run == null)
            {
                throw new ArgumentNullException(nameof(run));
            }

            return Start((progress, token) =>
            {
                run(progress, token);
                // An action has no result, so null is stored.
                return null;
            });
        }

        public AsyncRequestProgress GetProgress(Guid requestId)
        {
            // Throws ArgumentException for an unknown id, including one already removed by EndRun.
            // The caller gets a copy, never the live progress.
            return Find(requestId).Snapshot();
        }

        public void Cancel(Guid requestId)
        {
            // An unknown or already ended id is ignored.
            if (_requests.TryGetValue(requestId, out Request request))
            {
                request.Cancel();
            }
        }

        public TResult EndRun<TResult>(Guid requestId)
        {
            Request request = Find(requestId);
            // Blocks the calling thread until Execute has set the final status.
            request.Wait();
            Forget(request);
            // Canceled is checked first, and a cancellation sets no error, so it surfaces as an
            // OperationCanceledException.
            if (request.Status == AsyncRequestStatus.Canceled)
            {
                throw new OperationCanceledException("The asynchronous request " + requestId + " was canceled.");
            }

            request.ThrowIfFaulted();
            return (TResult)request.Result;
        }

        public void EndRun(Guid requestId)
        {
            // Unlike the generic EndRun, an unknown id returns quietly, and a canceled request
            // raises no exception.
            if (!_requests.TryGetValue(requestId, out Request request))
            {
                return;
            }

            request.Wait();
            Forget(request);
            request.ThrowIfFaulted();
        }

        private Guid Start(Func<IProgress<AsyncRequestProgress>, CancellationToken, object> run)
        {
            var request = new Request(Guid.NewGuid());
            // Registered before the task starts, so GetProgress finds the returned id even if the
            // work has not begun.
            _requests[request.Id] = request;
            // LongRunning hints the scheduler to give the work its own thread rather than a pool
            // thread. The task takes no token; cancelling reaches the work only through the token
            // Execute passes to run.
            Task.Factory.StartNew(() => request.Execute(run), CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
            return request.Id;
        }

        private Request Find(Guid requestId)
        {
            if (!_requests.TryGetValue(requestId, out Request request))
            {
                throw new ArgumentException("There is no asynchronous request " + requestId + ".", nameof(requestId));
            }

            return request;
        }

        private void Forget(Request request)
        {
            // TryRemove succeeds for only one caller, so two EndRun calls on the same id dispose
            // the request once.
            if (_requests.TryRemove(request.Id, out _))
            {
                request.Dispose();
            }
        }

        private sealed class Request : IProgress<AsyncRequestProgress>, IDisposable
        {
            private readonly object _sync = new object();
            private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();
            private readonly ManualResetEventSlim _done = new ManualResetEventSlim(false);
            private readonly AsyncRequestProgress _progress;
            /// <summary>
            /// Set only when the work threw something other than a cancellation of this request.
            /// </summary>
            private Exception _error;

            public Request(Guid id)
            {
                Id = id;
                _progress = new AsyncRequestProgress { RequestId = id, Status = AsyncRequestStatus.Running };
            }

            public Guid Id { get; }

            public object Result { get; private set; }

            public AsyncRequestStatus Status
            {
                get
                {
                    lock (_sync)
                    {
                        return _progress.Status;
                    }
                }
            }

            public void Report(AsyncRequestProgress value)
            {
                if (value == null)
                {
                    return;
                }

                lock (_sync)
                {
                    // Percent is clamped to 0..100, so 150 becomes 100 and -5 becomes 0; the
                    // status is left to Execute.
                    _progress.Percent = Math.Max(0, Math.Min(100, value.Percent));
                    _progress.Message = value.Message;
                    _progress.Id = value.Id;
                    _progress.Time = DateTime.UtcNow;
                }
            }

            public AsyncRequestProgress Snapshot()
            {
                lock (_sync)
                {
                    return _progress.Clone();
                }
            }

            public void Execute(Func<IProgress<AsyncRequestProgress>, CancellationToken, object> run)
            {
                AsyncRequestStatus status;
                // An OperationCanceledException counts as canceled only when this request's token
                // was cancelled. One thrown otherwise falls to the general catch and marks the
                // request as faulted.
                try
                {
                    Result = run(this, _cancellation.Token);
                    status = AsyncRequestStatus.Completed;
                }
                catch (OperationCanceledException) when (_cancellation.IsCancellationRequested)
                {
                    status = AsyncRequestStatus.Canceled;
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, "Asynchronous request {RequestId} failed.", Id);
                    _error = ex;
                    status = AsyncRequestStatus.Faulted;
                }

                lock (_sync)
                {
                    _progress.Status = status;
                    _progress.Time = DateTime.UtcNow;
                    if (status == AsyncRequestStatus.Completed)
                    {
                        _progress.Percent = 100;
                    }
                    else if (status == AsyncRequestStatus.Faulted)
                    {
                        _progress.Error = _error.Message;
                    }
                }

                // Signalled after the lock is released, so a waiter woken by it reads the final
                // status, result and error.
                _done.Set();
            }

            public void Cancel()
            {
                // Cancel can race with EndRun disposing the token source; by then the request is
                // already finished, so the ObjectDisposedException is ignored.
                try
                {
                    _cancellation.Cancel();
                }
                catch (ObjectDisposedException)
                {
                }
            }

            public void Wait()
            {
                _done.Wait();
            }

            public void ThrowIfFaulted()
            {
                if (_error != null)
                {
                    ExceptionDispatchInfo.Capture(_error).Throw();
                }
            }

            public void Dispose()
            {
                _cancellation.Dispose();
            }
        }
    }
}
