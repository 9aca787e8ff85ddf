using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace ElviDex.SDK.Authentication
{
    /// <summary>
    /// A simple HTTP listener that waits for a single request on a specified URL.
    /// </summary>
    public class LocalHttpAuthListener : IDisposable
    {
        private HttpListener _listener;
        private CancellationTokenSource _externalCts;
        private TimeSpan _currentTimeout;
        TaskCompletionSource<bool> _timeoutExtendedTcs = new(TaskCreationOptions.RunContinuationsAsynchronously);

        private Action _cancelCallback;
        private Action<Exception> _errorCallback;

        /// <summary>
        /// Initializes a listener on the specified URL.
        /// </summary>
        /// <param name="url">The HTTP URL to listen on (e.g. "http://localhost:8080/callback/").</param>
        /// <param name="initialTimeout">Specifies the initial timeout.</param>
        /// <param name="cancelCallback">A callback that's called when the listener is cancelled.</param>
        /// <param name="errorCallback">A callback that's called when the any error occurs.</param>
        public LocalHttpAuthListener(string url, TimeSpan initialTimeout, Action cancelCallback, Action<Exception> errorCallback)
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add(url);
            _currentTimeout = initialTimeout;
            _externalCts = new CancellationTokenSource();
            _cancelCallback = cancelCallback;
            _errorCallback = errorCallback;
        }

        /// <summary>
        /// Starts listening for a single HTTP request and passes it to the callback.
        /// </summary>
        public async Task ListenAsync(Func<HttpListenerContext, Task> successCallback)
        {
            _listener.Start();
            try
            {
                var getContextTask = _listener.GetContextAsync();

                while(true)
                {
                    using var timeoutCts = CancellationTokenSource.CreateLinkedTokenSource(_externalCts.Token);
                    var delayTask = Task.Delay(_currentTimeout, timeoutCts.Token);

                    Task[] tasks = [getContextTask, delayTask, _timeoutExtendedTcs.Task];
                    var completedTask = await Task.WhenAny(tasks);

                    // Check if cancel requested
                    if (completedTask == delayTask && _externalCts.IsCancellationRequested)
                    {
                        _cancelCallback.Invoke();
                        return;
                    }
                    else if (completedTask == getContextTask)
                    {
                        if (getContextTask.Status == TaskStatus.RanToCompletion)
                        {
                            await successCallback(await getContextTask);
                            return;
                        }
                        else if (getContextTask.Status == TaskStatus.Canceled)
                        {
                            _cancelCallback.Invoke();
                            return;
                        }
                        else if (getContextTask.Status == TaskStatus.Faulted)
                        {
                            _errorCallback.Invoke(getContextTask.Exception);
                        }

                        // If _listener.GetContextAsync() throws, the HttpListener was disposed or stopped unexpectedly.
                        // Exit the loop.
                        break;

                    }
                    else if(completedTask== _timeoutExtendedTcs.Task)
                    {
                        _timeoutExtendedTcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                    }
                    else
                    {
                        _errorCallback.Invoke(new TimeoutException("Timeout waiting for a response to the authorization request."));
                        return;
                    }
                }

                return;
            }
            finally
            {
                Stop();
            }
        }

        /// <summary>
        /// Cancels the listener.
        /// </summary>
        public void Cancel()
        {
            _externalCts.Cancel();
        }

        private void Stop()
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
                _listener.Close();
            }
        }

        /// <summary>
        /// Disposes the listener.
        /// </summary>
        public void Dispose()
        {
            Stop();
            _externalCts?.Dispose();
        }
    }
}
