using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ElviDex.Public.Exceptions
{
    /// <summary>
    /// Implementation of ExceptionHandlingUtilities as singleton
    /// </summary>
    public class ExceptionHandlerSingleton : IExceptionHandler
    {
        /// <summary>
        /// The Exception thrown when no retry was succesful
        /// </summary>
        private class RetryFailedException : Exception
        {
            public RetryFailedException(string message, Exception e) : base(message, e)
            {
            }
        }

        /// <summary>
        /// The Exception thrown when an unrelated exception in encountered while counting
        /// </summary>
        private class RetryUnhandledException : Exception
        {
            public RetryUnhandledException(string message, Exception e) : base(message, e)
            {
            }
        }

        /// <summary>
        /// Tries to call action() repeatedly with a fixed delay between calls.
        /// </summary>
        /// <param name="action">The action that is executed</param>
        /// <param name="exceptionTypes">The types of exceptions that lead to a retry</param>
        /// <param name="actionName">A name for the action that is given with the error message. If left null, no name will be given</param>
        /// <param name="maxRetries">The maximum amount of total retries for the action</param>
        /// <param name="maxDelay">The maximum delay after failing all attempts. It's not guaranteed that this delay is used</param>
        /// <exception cref="RetryFailedException">Thrown when the retrying has failed</exception>
        /// <exception cref="RetryUnhandledException">Thrown when an unexpected mismatching exception is encountered while retrying</exception>
        public void RetryIfExceptionOfType(
            Action action, IEnumerable<Type> exceptionTypes, string actionName = null, int maxRetries = 3, int maxDelay = 1000)
        {
            RetryIfExceptionOfType(action, (e) => exceptionTypes.Contains(e.GetType()), actionName, maxRetries, maxDelay);
        }

        public void RetryIfExceptionOfType(Action action, Func<Exception, bool> checkException, string actionName = null, int maxRetries = 3, int maxDelay = 1000)
        {
            maxRetries = Math.Max(maxRetries, 1); // Assure at least 1 try
            maxDelay = Math.Max(maxDelay, 0); // Assure maxDelay in valid bounds

            // We give the same delay to each try. That way, there is space time for the resource to react
            int retryDelay = maxDelay / maxRetries;

            // Try treating the exception for maxRetries time
            for (int i = 1; i <= maxRetries; i++)
            {
                try
                {
                    action();
                    // It worked, we can end the retrying
                    break;
                } // If it fails
                catch (Exception e)
                {
                    // If it's the last try, quit
                    if (i == maxRetries) throw new RetryFailedException("Retrying failed for action" + (actionName == null ? "" : (" " + actionName)), e);

                    // If the exception isn't the one we're looking to retry, this means an unexpected error was encountered
                    if (!checkException(e)) throw new RetryUnhandledException("Unhandled exception when retrying action" + (actionName == null ? "" : (" " + actionName)), e);

                    // Sleep if needed
                    if (retryDelay > 0) Thread.Sleep(retryDelay);
                }
            }
        }

        public T RetryIfExceptionOfType<T>(Func<T> action, Func<Exception, bool> checkException, string actionName = null, int maxRetries = 3, int maxDelay = 1000)
        {
            T res = default(T);

            maxRetries = Math.Max(maxRetries, 1); // Assure at least 1 try
            maxDelay = Math.Max(maxDelay, 0); // Assure maxDelay in valid bounds

            // We give the same delay to each try. That way, there is space time for the resource to react
            int retryDelay = maxDelay / maxRetries;

            // Try treating the exception for maxRetries time
            for (int i = 1; i <= maxRetries; i++)
            {
                try
                {
                    res = action();
                    // It worked, we can end the retrying
                    break;
                } // If it fails
                catch (Exception e)
                {
                    // If it's the last try, quit
                    if (i == maxRetries) throw new RetryFailedException("Retrying failed for action" + (actionName == null ? "" : (" " + actionName)), e);

                    // If the exception isn't the one we're looking to retry, this means an unexpected error was encountered
                    if (!checkException(e)) throw new RetryUnhandledException("Unhandled exception when retrying action" + (actionName == null ? "" : (" " + actionName)), e);

                    // Sleep if needed
                    if (retryDelay > 0) Thread.Sleep(retryDelay);
                }
            }

            return res;
        }

        public bool IsRetryFailedException(Exception e)
        {
            return e is RetryFailedException;
        }

        public bool IsRetryUnhandledException(Exception e)
        {
            return e is RetryUnhandledException;
        }
    }
}
