/*
 * Wraps a Stargate web socket so that each outgoing message becomes an awaitable request.
 * SendAsync stamps a new request id on the message, stores a TaskCompletionSource for it in
 * openRequests and returns that task. OnMessage parses each incoming JSON text and either
 * completes or fails the matching pending request, or, when no id is present, raises
 * OnMessageReceived or fails every pending request. An optional keep-alive is one delayed task
 * that each send reschedules and that close, disconnect and Dispose cancel. The socket is created
 * only in ConnectAsync, so that call comes before SendAsync.
 */
using System.Collections.Concurrent;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Newtonsoft.Json.Serialization;
using ElviDex.SDK.Stargate.Client;
using ElviDex.SDK.Stargate.Client.Interfaces;
using ElviDex.SDK.Stargate.Dto;
using ElviDex.SDK.Stargate.DTO;
using ElviDex.SDK.Util;

namespace ElviDex.SDK.Stargate;

/// <summary>
///     WebSocketClient adds the following features to StargateWebSocket:
///     - Adding requests IDs and resolving/rejecting async requests for outgoing and incoming messages
///     - Proper error handling
///     - Provide standard message format for StargateWebSocket
///     - Protocol handling
///     - Keep-Alive messages
///     - Support for re-connect
/// </summary>
public class WebSocketClient : IWebSocketClient, IDisposable
{
    /// <summary>
    /// Pending requests keyed by request id: added on send, removed when a reply completes or fails
    /// them, when the send task faults or is cancelled, or all at once by an error that has no
    /// request id.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, TaskCompletionSource<object>> openRequests = new();

    // optional keep alive settings
    private readonly ClientOptionsKeepAlive keepAlive;

    // controls access to the keep-alive mechanism
    private CancellationTokenSource keepAliveCancellationToken;

    // the underlying websocket object
    private IStargateWebSocket stargateWebSocket;

    public Action<IWebSocketClient, StargateMessageEvent> OnMessageReceived { get; set; }
    public Action<IWebSocketClient, StargateErrorEvent> OnError { get; set; }
    public Action<IWebSocketClient, StargateDisconnectEvent> OnDisconnect { get; set; }

    /// <summary>
    /// With a null keep_alive, or through the parameterless constructor, UpdateKeepAlive returns at
    /// once and no keep-alive messages are sent.
    /// </summary>
    public WebSocketClient(ClientOptionsKeepAlive keep_alive) : this()
    {
        keepAlive = keep_alive;
    }

    /// <summary>
    /// These settings are used both to serialize outgoing messages and to parse incoming ones, so
    /// enums travel as strings, member names are camelCase and null members are left out.
    /// </summary>
    public WebSocketClient()
    {
        // configure JSON serialization: camelCase DTO members
        JsonSerializerSettings = new JsonSerializerSettings
        {
            Converters = new List<JsonConverter>
            {
                new Newtonsoft.Json.Converters.StringEnumConverter()
            },
            ContractResolver = new DefaultContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy()
            },
            NullValueHandling = NullValueHandling.Ignore
        };
    }

    internal JsonSerializerSettings JsonSerializerSettings { get; }

    private void Init(IStargateWebSocket ws)
    {
        // cleanup any old handlers
        ws.OnOpen = null;
        // Clearing every handler before adding new ones keeps a repeated Init on the same socket
        // from stacking duplicate handlers.
        ws.OnClose = null;
        ws.OnDisconnect = null;
        ws.OnError = null;
        ws.OnMessage = null;

        // setup anew
        ws.OnClose += _ =>
        {
            // A closed or dropped connection stops the keep-alive timer so no keep-alive is sent
            // on it, then reports through OnDisconnect.
            CancelKeepAlive();
            OnDisconnect?.Invoke(this, new StargateDisconnectEvent("Connection was closed."));
        };
        ws.OnDisconnect += _ =>
        {
            CancelKeepAlive();
            OnDisconnect?.Invoke(this, new StargateDisconnectEvent("Connection was disconnected."));
        };
        ws.OnError += (_, e) => { OnError?.Invoke(this, e); };
        ws.OnMessage += (_, msg) => { OnMessage(msg); };
        stargateWebSocket = ws;
    }

    /// <inheritdoc />
    public virtual Guid GenerateRequestId()
    {
        // Each id keys openRequests, so an override must not repeat an id that is still pending,
        // or the indexer assignment in SendAsync would overwrite the earlier request.
        return Guid.NewGuid();
    }

    /// <inheritdoc />
    public async Task ConnectAsync(string url)
    {
        // The socket is created once and reused by later calls; on open, the keep-alive is
        // scheduled and Init installs the event handlers.
        if (stargateWebSocket == null)
        {
            stargateWebSocket = new StargateWebSocket();
            stargateWebSocket.OnOpen += s =>
            {
                UpdateKeepAlive();
                Init(s);
            };
        }

        await stargateWebSocket.ConnectAsync(url);
    }

    /// <inheritdoc />
    public Task<object> SendAsync<TParam>(StargateMessage<TParam> message)
    {
        var wsMessage = WebSocketMessage<TParam>.From(message, GenerateRequestId());
        var serializedMessage = JsonConvert.SerializeObject(wsMessage, JsonSerializerSettings);
        // RunContinuationsAsynchronously stops code awaiting this task from running inline inside
        // the receive path when a reply completes it.
        var tcs = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
        // Registered before the send starts so that a reply arriving quickly can already find its
        // entry.
        openRequests[wsMessage.RequestId] = tcs;
        Task sendTask;
        try
        {
            sendTask = stargateWebSocket.SendAsync(serializedMessage);
        }
        catch
        {
            // A synchronous throw from the socket would otherwise leave an entry that nothing ever
            // completes.
            openRequests.TryRemove(wsMessage.RequestId, out _);
            throw;
        }
        // Acts only on a faulted or cancelled send; the TryRemove guard lets a reply or general
        // error that already removed the entry keep its outcome.
        _ = sendTask.ContinueWith(t =>
        {
            if (!t.IsFaulted && !t.IsCanceled)
                return;
            if (!openRequests.TryRemove(wsMessage.RequestId, out _))
                return;
            if (t.IsFaulted)
                tcs.TrySetException(t.Exception.InnerException ?? t.Exception);
            else
                tcs.TrySetCanceled();
        }, TaskContinuationOptions.ExecuteSynchronously);
        // Every send pushes the keep-alive back a full interval: with Interval 30 s and sends at 0
        // s and 10 s, the keep-alive goes out at 40 s.
        UpdateKeepAlive();

        return tcs.Task;
    }

    /// <inheritdoc />
    public Task<object> SendAsync(StargateMessage message)
    {
        return SendAsync<object>(message);
    }

    private void OnErrorExceptionsHandled(StargateErrorEvent evt)
    {
        try
        {
            OnError?.Invoke(this, evt);
        }
        catch (Exception e)
        {
            // Written to the console instead of raised again, because reporting through OnError
            // could fail the same way.
            Console.WriteLine($"Exception when handling StargateErrorEvent {evt}: {e}");
        }
    }

    private void OnMessageReceivedExceptionsHandled(StargateMessageEvent evt)
    {
        try
        {
            OnMessageReceived?.Invoke(this, evt);
        }
        catch (Exception e)
        {
            // A throwing message handler is turned into an error event so message processing goes
            // on.
            OnErrorExceptionsHandled(new StargateErrorEvent($"Exception when handling StargateMessageEvent {evt}", e));
        }
    }

    private void CancelKeepAlive()
    {
        // cancel any already running task, if any
        if (keepAliveCancellationToken != null)
        {
            keepAliveCancellationToken.Cancel();
            keepAliveCancellationToken = null;
        }
    }

    private void UpdateKeepAlive()
    {
        if (keepAlive == null)
            return;

        CancelKeepAlive();

        keepAliveCancellationToken = new CancellationTokenSource();

        // Task.Delay itself is not cancelled; the token only keeps the continuation from running.
        // Because the SendAsync inside calls UpdateKeepAlive, each keep-alive schedules the next,
        // so one goes out every Interval while the client is idle.
        _ = Task.Delay(keepAlive.Interval).ContinueWith(task =>
        {
            // send keep alive message
            try
            {
                var req = keepAlive.ReqCreator();
                // The reply task is discarded; its reply still completes an entry in openRequests
                // that nobody awaits.
                _ = SendAsync(req);
                task.Dispose();
            }
            catch (Exception e)
            {
                OnErrorExceptionsHandled(new StargateErrorEvent("Failed to sent keep alive message.", e));
            }
        }, keepAliveCancellationToken.Token);
    }

    private void OnMessage(string message)
    {
        MessageFromStargate data;
        try
        {
            data = JsonConvert.DeserializeObject<MessageFromStargate>(message, JsonSerializerSettings);
        }
        catch (Exception e)
        {
            // Unparsable text is only reported; no pending request is failed.
            OnErrorExceptionsHandled(new StargateErrorEvent("Received data in invalid format: Not a JSON object.", e));
            return;
        }

        // A payload wins over error fields; a message with neither goes down as an error with no
        // request id, which fails every pending request with a null ErrorType.
        if (data.Payload != null)
        {
            ProcessOkMessage(data.Payload, data.RequestId);
        }
        else if (data.ErrorMessage != null)
        {
            ProcessErrorMessage(data.ErrorType, data.ErrorMessage, data.RequestId);
        }
        else
        {
            ProcessErrorMessage(null, "Received data in invalid format: Unknown DTO.\n$" + message, null);
        }
    }

    private void InvokeOnMessageReceived(JToken payload)
    {
        switch (payload)
        {
            case JArray jArray:
                OnMessageReceivedExceptionsHandled(new StargateMessageEvent(jArray));
                break;
            case JObject jObject:
                OnMessageReceivedExceptionsHandled(new StargateMessageEvent(jObject));
                break;
            default:
                // Only arrays and objects are accepted; a bare value such as a number throws out
                // of OnMessage.
                throw new StargateException($"Unable to resolve payload type: {payload.GetType()}.");
        }
    }

    private void ProcessOkMessage(JToken payload, Guid? request_id)
    {
        if (request_id == null)
        {
            // A message without a request id is a push from the server, not a reply.
            InvokeOnMessageReceived(payload);
            return;
        }

        var r = openRequests.ContainsKey((Guid) request_id) ? openRequests[(Guid) request_id] : null;

        if (r == null)
        {
            // An id with no entry, for example one already removed after a failed send, is only
            // reported through OnError.
            OnErrorExceptionsHandled(new StargateErrorEvent($"Cannot resolve request: No open request found for id {request_id}."));
            return;
        }

        // The raw JToken payload becomes the object result of the awaiting task.
        r.SetResult(payload);
        openRequests.TryRemove((Guid) request_id, out _);
    }

    private void ProcessErrorMessage(string error_type, string error_message, Guid? request_id)
    {
        // any errors of type Runtime.* is interpreted as 503 (ServiceUnavailable)
        var type = error_type is {} && error_type.StartsWith("Runtime.")
            ? StargateCoreErrorType.ServiceUnavailable.GetEnumMemberValue() :
            error_type;

        if (request_id == null)
        {
            // general error message -> error all pending requests
            foreach (var request in openRequests.Values)
            {
                // Each pending request gets its own exception instance.
                request.SetException(MapErrorMessage(type, error_message));
            }

            openRequests.Clear();
            return;
        }

        // connected based on given request -> find request
        var r = openRequests.ContainsKey((Guid) request_id) ? openRequests[(Guid) request_id] : null;

        if (r == null)
        {
            OnErrorExceptionsHandled(new StargateErrorEvent(type, $"Cannot reject request: No open request found for id {request_id}."));
            return;
        }

        r.SetException(MapErrorMessage(type, error_message));
        openRequests.TryRemove((Guid) request_id, out _);
    }

    private static StargateException MapErrorMessage(string error_type, string msg)
    {
        // Only the ServiceUnavailable type has a dedicated subclass; any other type string, null
        // included, is kept as ErrorType on a plain StargateException.
        return error_type == StargateCoreErrorType.ServiceUnavailable.GetEnumMemberValue()
            ? new StargateServiceUnavailableException(msg)
            : new StargateException(error_type, msg);
    }

    private class WebSocketMessage<T> : StargateMessage<T>
    {
        /// <summary>
        /// Adds the requestId member to the serialized message so replies can be matched back.
        /// </summary>
        [JsonProperty("requestId")]
        internal Guid RequestId { get; private set; }

        internal static WebSocketMessage<T> From(StargateMessage<T> message, Guid? requestId)
        {
            return new WebSocketMessage<T>
            {
                RequestId = requestId ?? Guid.NewGuid(),
                Header = message.Header,
                Payload = message.Payload
            };
        }
    }

    private struct MessageFromStargate
    {
        /// <summary>
        /// Members absent from the incoming JSON stay null, and OnMessage picks its branch from
        /// that.
        /// </summary>
        public string ErrorMessage;
        public string ErrorType;
        public Guid? RequestId;
        public JToken Payload;
    }

    public void Dispose()
    {
        CancelKeepAlive();
        stargateWebSocket?.Dispose();
    }
}
