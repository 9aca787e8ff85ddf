/*
 * Wraps a ClientWebSocket as a text-message client that reports through callbacks set by the
 * caller. ConnectAsync may run once: it creates the socket and its cancellation source, connects,
 * raises OnOpen and starts ReceiveLoop. ReceiveLoop reassembles frames into strings and passes
 * each to OnMessage until a close frame, cancellation or a socket error ends it. The loop and
 * Dispose share the socket and token source, and each of them releases and nulls both. Exceptions
 * thrown by callbacks are turned into error events.
 */
using ElviDex.SDK.Stargate.Client.Interfaces;
using System;
using System.IO;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace ElviDex.SDK.Stargate.Client
{
    public class StargateWebSocket : IStargateWebSocket, IDisposable
    {
        public Action<IStargateWebSocket> OnOpen { get; set; }
        public Action<IStargateWebSocket> OnClose { get; set; }
        public Action<IStargateWebSocket> OnDisconnect { get; set; }
        public Action<IStargateWebSocket, StargateErrorEvent> OnError { get; set; }
        public Action<IStargateWebSocket, string> OnMessage { get; set; }

        private ClientWebSocket ws;
        private CancellationTokenSource cts;
        private int receiveBufferSize = 1024 * 8; // 8 KB

        /// <summary>
        /// Swallows anything the error callback throws, so a faulty handler cannot break the
        /// receive loop or trigger another error report in turn.
        /// </summary>
        private void OnErrorExceptionsHandled(StargateErrorEvent evt)
        {
            try
            {
                OnError?.Invoke(this, evt);
            }
            catch (Exception)
            {
                // Ignore exceptions
            }
        }

        private void OnCloseExceptionsHandled()
        {
            try
            {
                OnClose?.Invoke(this);
            }
            catch (Exception ex)
            {
                OnErrorExceptionsHandled(new StargateErrorEvent($"Exception when handling {nameof(OnClose)}.", ex));
            }
        }

        private void OnOpenExceptionsHandled()
        {
            try
            {
                OnOpen?.Invoke(this);
            }
            catch (Exception ex)
            {
                OnErrorExceptionsHandled(new StargateErrorEvent($"Exception when handling {nameof(OnOpen)}.", ex));
            }
        }

        public async Task ConnectAsync(string uri)
        {
            // A non-null socket means an earlier call already started a connection, so a second
            // call throws before it can replace the socket and token source.
            if (ws != null)
            {
                throw new StargateException($"{nameof(ConnectAsync)} may only be called once");
            }

            this.ws = new ClientWebSocket();
            this.cts = new CancellationTokenSource();

            try
            {
                await this.ws.ConnectAsync(new Uri(uri), this.cts.Token);
            }
            catch (Exception ex)
            {
                OnErrorExceptionsHandled(new StargateErrorEvent("Exception connecting to websocket server", ex));
                // Re-throw the exception. Any state we're in at the
                // moment no longer accessible once execution has
                // left this scope.
                throw;
            }

            if (this.ws.State != WebSocketState.Open)
            {
                throw new StargateException($"Unexpected websocket connection state {ws.State}");
            }
            OnOpenExceptionsHandled();

            // StartNew with an async delegate yields a task of a task. Awaiting it waits only for
            // the outer task, which finishes when ReceiveLoop reaches its first await, so
            // ConnectAsync returns while the loop keeps running.
            await Task.Factory.StartNew(
                this.ReceiveLoop,
                this.cts.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default
            );
        }

        private async Task ReceiveLoop()
        {
            MemoryStream ms = null;
            // One buffer is reused for every read. A 20480-byte message arrives as 8192, 8192 and
            // 4096 bytes over three ReceiveAsync calls, and each part is appended to the stream
            // until EndOfMessage is set.
            var buffer = new byte[this.receiveBufferSize];
            try
            {
                // The loop ends once Dispose cancels the token, or once the token source has been
                // nulled by Dispose or by the close-frame handling.
                while (this.cts != null && !this.cts.Token.IsCancellationRequested)
                {
                    ms = new MemoryStream(this.receiveBufferSize);
                    WebSocketReceiveResult result;

                    try
                    {
                        do
                        {
                            result = await this.ws.ReceiveAsync(new ArraySegment<byte>(buffer), this.cts.Token);
                            if (result.MessageType == WebSocketMessageType.Close)
                            {
                                // Calling Close() is undefined in the .NET Core implementation.
                                // Dispose here and set to null.
                                OnCloseExceptionsHandled();
                                this.ws.Dispose();
                                this.ws = null;
                                this.cts.Dispose();
                                // Nulling both lets a later Dispose skip them and makes the outer
                                // while condition fail.
                                this.cts = null;

                                break;
                            }
                            ms.Write(buffer, 0, result.Count);
                        } while (!result.EndOfMessage);
                    }
                    catch (InvalidOperationException ex)
                    {
                        OnErrorExceptionsHandled(new StargateErrorEvent("Exception receiving data from websocket.", ex));
                        break;
                    }

                    // The break above leaves only the inner do-while; this check ends the outer
                    // loop too, and the finally block disposes the stream left unused.
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        break;
                    }

                    ms.Position = 0;

                    string msg = null;
                    using (var reader = new StreamReader(ms))
                    {
                        // The bytes of all reads are gathered before decoding, UTF-8 by default,
                        // so a multibyte character split across two reads is decoded whole.
                        msg = reader.ReadToEnd();
                    }
                    ms.Dispose();
                    try
                    {
                        // A handler exception is reported together with the raw message text, and
                        // the loop goes on to the next message.
                        OnMessage?.Invoke(this, msg);
                    }
                    catch (Exception ex)
                    {
                        OnErrorExceptionsHandled(new StargateErrorEvent($"Exception when handling message from Stargate: \"{msg}\"", ex));
                    }
                }
            }
            catch (TaskCanceledException)
            {
            }
            catch (WebSocketException ex)
            {
                // Unwraps to the innermost exception to check whether a socket error caused the
                // failure. Only not-connected and timed-out errors are also reported as a
                // disconnect, after the error event.
                var baseException = ex.GetBaseException();
                if (baseException is SocketException socketException)
                {
                    switch (socketException.SocketErrorCode)
                    {
                        case SocketError.NotConnected:
                            OnError?.Invoke(this, new StargateErrorEvent("Exception receiving data from websocket. Socket not connected.", ex));
                            OnDisconnect?.Invoke(this);
                            break;
                        case SocketError.TimedOut:
                            OnError?.Invoke(this, new StargateErrorEvent("Exception receiving data from websocket. Socket timed out.", ex));
                            OnDisconnect?.Invoke(this);
                            break;
                        default:
                            OnError?.Invoke(this, new StargateErrorEvent("Exception receiving data from websocket.", ex));
                            break;
                    }
                }
                else
                {
                    OnError?.Invoke(this, new StargateErrorEvent("Exception receiving data from websocket.", ex));
                }
            }
            finally
            {
                ms?.Dispose();
            }
        }

        public virtual Task SendAsync(string message)
        {
            var bytes = System.Text.Encoding.UTF8.GetBytes(message);
            // Sends the whole string as one UTF-8 text frame with end-of-message set, using the
            // socket and token created by ConnectAsync.
            return this.ws.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, this.cts.Token);
        }

        public void Dispose()
        {
            // Cancels first so that a pending ReceiveAsync in the loop is interrupted; Abort then
            // closes the socket at once, without a close handshake, before it is disposed.
            this.cts?.Cancel();
            if (this.ws != null)
            {
                this.ws.Abort();
                this.ws.Dispose();
                this.ws = null;
            }

            if (this.cts != null)
            {
                this.cts.Dispose();
                this.cts = null;
            }
        }
    }
}
