// Stand-in for the product's Stargate service: the websocket (wss://127.0.0.1:<tls port>, path "/") that relays
// commands between a user's clients. Frames are {header: {command, targets}, payload, requestId}; each request is
// answered {requestId, payload} or {requestId, errorType, errorMessage}. REGISTER (payload.authToken, a sign-in
// access token) answers {id, version}; FORWARD_MESSAGE hands the payload, with "sender" added, to the targets.
// POST /stargate/v1/clients/{id}/commands {command, data} (Bearer access token) plays the web frontend: it pushes
// a command {sender, command, data, response: {type "BATCH", topic}} to the client and answers with its reply.
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;

namespace Backend;

static class Stargate
{
    const string Version = "1.0.0";

    class Client
    {
        public string Id, UserId;
        public JsonObject Info;
        public WebSocket Socket;
        public readonly SemaphoreSlim SendLock = new(1, 1);

        public async Task Send(JsonNode message)
        {
            var bytes = Encoding.UTF8.GetBytes(message.ToJsonString());
            await SendLock.WaitAsync();
            try { await Socket.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None); }
            finally { SendLock.Release(); }
        }
    }

    static readonly ConcurrentDictionary<string, Client> Clients = new();
    // replies awaited by pushed commands, by the pushing frontend's id
    static readonly ConcurrentDictionary<string, TaskCompletionSource<JsonNode>> Frontends = new();

    public static void Map(WebApplication app, Store store)
    {
        app.Map("/", async context =>
        {
            if (!context.WebSockets.IsWebSocketRequest)
            {
                await Http.Write(context, 200, new JsonObject { ["name"] = "ElviDex backend stand-in" });
                return;
            }
            using var socket = await context.WebSockets.AcceptWebSocketAsync();
            var client = new Client { Id = Store.NewId(), Socket = socket };
            try { await Receive(store, client); }
            finally { Clients.TryRemove(client.Id, out _); }
        });

        app.MapPost("/stargate/v1/clients/{id}/commands", async (HttpContext c, string id) =>
        {
            var me = Platform.SignedIn(c, store);
            var body = await Http.ReadJson(c);
            if (!Clients.TryGetValue(id, out var target) || target.UserId != (string)me["id"])
                throw HttpError.Platform(404, "Client not found", $"No registered Stargate client '{id}' of this user.");
            var command = Http.Str(body, "command") ?? throw HttpError.Platform(400, "Validation failed", "A command is needed.");
            var frontend = "frontend-" + Store.NewId();
            var reply = Frontends[frontend] = new TaskCompletionSource<JsonNode>(TaskCreationOptions.RunContinuationsAsynchronously);
            try
            {
                await target.Send(new JsonObject
                {
                    ["payload"] = new JsonObject
                    {
                        ["sender"] = frontend, ["command"] = command, ["data"] = Http.Get(body, "data")?.DeepClone() ?? new JsonObject(),
                        ["response"] = new JsonObject { ["type"] = "BATCH", ["topic"] = command + "-" + Store.NewId() },
                    },
                });
                if (await Task.WhenAny(reply.Task, Task.Delay(TimeSpan.FromSeconds(30))) != reply.Task)
                    throw HttpError.Platform(504, "Timeout", "The client did not reply in time.");
                return Results.Text(reply.Task.Result.ToJsonString(), "application/json");
            }
            finally { Frontends.TryRemove(frontend, out _); }
        });
    }

    static async Task Receive(Store store, Client client)
    {
        var buffer = new byte[8192];
        while (client.Socket.State == WebSocketState.Open)
        {
            using var ms = new MemoryStream();
            WebSocketReceiveResult result;
            do
            {
                result = await client.Socket.ReceiveAsync(buffer, CancellationToken.None);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    await client.Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                    return;
                }
                ms.Write(buffer, 0, result.Count);
            } while (!result.EndOfMessage);

            JsonNode message;
            try { message = JsonNode.Parse(ms.ToArray()); }
            catch (Exception) { await client.Send(Error(null, "InvalidRequestData", "Not a JSON message.")); continue; }
            var requestId = Http.Str(message, "requestId");
            try { await client.Send(new JsonObject { ["requestId"] = requestId, ["payload"] = await Handle(store, client, message) }); }
            catch (StargateError e) { await client.Send(Error(requestId, e.Type, e.Message)); }
        }
    }

    class StargateError : Exception
    {
        public string Type { get; }
        public StargateError(string type, string message) : base(message) { Type = type; }
    }

    static JsonObject Error(string requestId, string type, string message) => new() { ["requestId"] = requestId, ["errorType"] = type, ["errorMessage"] = message };

    static async Task<JsonNode> Handle(Store store, Client client, JsonNode message)
    {
        var header = Http.Get(message, "header");
        var command = Http.Str(header, "command");
        var payload = Http.Get(message, "payload");
        if (command == "REGISTER")
        {
            var claims = Jwt.Read(Http.Str(payload, "authToken"), out var error);
            if (claims == null)
                throw new StargateError("AuthenticationFailed", error == "expired" ? "The auth token has expired." : "The auth token is not valid.");
            client.UserId = (string)claims["sub"];
            client.Info = new JsonObject
            {
                ["id"] = client.Id, ["clientType"] = "NODE",
                ["clientName"] = Http.Str(payload, "clientName"), ["clientVersion"] = Http.Str(payload, "clientVersion"),
                ["hostOs"] = Http.Str(payload, "hostOs"), ["hostName"] = Http.Str(payload, "hostName"), ["hostUser"] = Http.Str(payload, "hostUser"),
            };
            Clients[client.Id] = client;
            return new JsonObject { ["id"] = client.Id, ["version"] = Version };
        }
        if (client.UserId == null)
            throw new StargateError("NotAuthenticated", "Register first.");
        var targets = (Http.Get(header, "targets") as JsonArray)?.Select(Http.Text).ToList() ?? new List<string>();
        switch (command)
        {
            case "PING":
                return new JsonObject();
            case "LIST_BACKEND_CLIENTS":
                return new JsonArray(Clients.Values.Where(c => c.UserId == client.UserId).Select(c => c.Info.DeepClone()).ToArray());
            case "LIST_FRONTEND_CLIENTS":
                return new JsonArray();
            case "FORWARD_MESSAGE":
                if (targets.Count == 0)
                    targets = Clients.Values.Where(c => c.UserId == client.UserId && c.Id != client.Id).Select(c => c.Id).ToList();
                foreach (var target in targets)
                {
                    var forwarded = payload?.DeepClone() as JsonObject ?? new JsonObject();
                    forwarded["sender"] = client.Id;
                    if (Frontends.TryGetValue(target, out var frontend))
                        frontend.TrySetResult(forwarded);
                    else if (Clients.TryGetValue(target, out var other) && other.UserId == client.UserId)
                        await other.Send(new JsonObject { ["payload"] = forwarded });
                    else
                        throw new StargateError("TargetClientNotFound", $"No client '{target}'.");
                }
                return new JsonObject();
            case "DISCONNECT_CLIENTS":
                foreach (var target in targets)
                    if (Clients.TryGetValue(target, out var other) && other.UserId == client.UserId)
                        await other.Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "disconnected", CancellationToken.None);
                return new JsonObject();
            default:
                throw new StargateError("InvalidRequestData", $"Unknown command '{command}'.");
        }
    }
}
