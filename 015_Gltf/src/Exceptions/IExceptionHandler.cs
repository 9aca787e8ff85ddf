/*
 * Declares retrying an action when it throws an exception matched either by a list of types or by
 * a predicate, with defaults of 3 retries and 1000 for maxDelay. It also has two checks that
 * classify exceptions coming out of a retry.
 */
using System;
using System.Collections.Generic;

namespace ElviDex.Public.Exceptions
{
    public interface IExceptionHandler
    {
        void RetryIfExceptionOfType(
            Action action,
            IEnumerable<Type> exceptionTypes,
            string actionName = null,
            int maxRetries = 3,
            int maxDelay = 1000);

        void RetryIfExceptionOfType(
            Action action,
            Func<Exception, bool> checkException,
            string actionName = null,
            int maxRetries = 3,
            int maxDelay = 1000);

        bool IsRetryFailedException(Exception e);

        bool IsRetryUnhandledException(Exception e);
    }
}
