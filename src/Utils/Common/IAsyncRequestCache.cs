using System;
using System.Threading;

namespace PELDEBEX.Utils.Common
{
    /// <summary>
    /// Runs long requests in the background for remote clients: Begin* returns a request id, the client polls
    /// <see cref="GetProgress"/>, may <see cref="Cancel"/>, and collects the result with EndRun.
    /// </summary>
    public interface IAsyncRequestCache
    {
        Guid BeginRun<TResult>(Func<IProgress<AsyncRequestProgress>, CancellationToken, TResult> run);

        Guid BeginRun<T1, T2, T3, T4, TResult>(Func<T1, T2, T3, T4, IProgress<AsyncRequestProgress>, CancellationToken, TResult> run, T1 arg1, T2 arg2, T3 arg3, T4 arg4);

        Guid BeginRunAction(Action<IProgress<AsyncRequestProgress>, CancellationToken> run);

        /// <summary>The latest progress of the request (a copy).</summary>
        AsyncRequestProgress GetProgress(Guid requestId);

        /// <summary>Asks the request to stop (its cancellation token is signalled).</summary>
        void Cancel(Guid requestId);

        /// <summary>Waits for the request, forgets it and returns its result; rethrows its failure.</summary>
        TResult EndRun<TResult>(Guid requestId);

        /// <summary>Waits for the request and forgets it; rethrows its failure. Unknown ids are ignored.</summary>
        void EndRun(Guid requestId);
    }
}
