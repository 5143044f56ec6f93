/*
 * Routes failures of background tasks to the main synchronization context: a continuation that
 * runs only when the task faults captures the base exception and posts its rethrow there, keeping
 * the original stack trace. Tasks that complete or are cancelled trigger nothing.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace Brarovo.Front.Api.WelneTor.Extensions
{
    internal static class ExceptionExtension
    {
        private static void RethrowExceptionToMainThread(AggregateException aggregateException)
        {
            if (aggregateException == null)
            {
                return;
            }

            var capturedException = ExceptionDispatchInfo.Capture(aggregateException.GetBaseException());
            WelneTor.MainSynchronizationContext.Post(ex => ((ExceptionDispatchInfo)ex).Throw(), capturedException);
        }

        internal static void RethrowExceptionToMainThread(this Task task)
        {
            task.ContinueWith(failedTask => RethrowExceptionToMainThread(failedTask.Exception),
                TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
