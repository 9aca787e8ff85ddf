/*
 * Wraps a WebSocket commander into a client for a Stargate backend. The constructor normalizes the
 * base URL, builds the commander with optional ping keep-alive settings, and relays its message,
 * error and disconnect events to the public callbacks. Each incoming message first goes through
 * TryProcessClientCommand, which hands command requests and replies to a registered ICommand that
 * supports them; only messages no command takes reach OnMessageReceived. InitAsync opens the
 * connection to BaseUrl, and RegisterAsync then sends the access token and rejects a backend whose
 * major version differs from STARGATE_VERSION. The remaining methods send list, forward and
 * disconnect messages through the same commander, and Dispose releases it.
 */
using ElviDex.SDK.Authentication;
using ElviDex.SDK.Stargate.Client;
using ElviDex.SDK.Stargate.Client.Interfaces;
using ElviDex.SDK.Stargate.Commander;
using ElviDex.SDK.Stargate.Commander.Interfaces;
using ElviDex.SDK.Stargate.Commands;
using ElviDex.SDK.Stargate.Commands.Interfaces;
using ElviDex.SDK.Stargate.DTO;
using ElviDex.SDK.Stargate.Dto.Commands;
using ElviDex.SDK.Stargate.Validators;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElviDex.SDK.Stargate
{
    public class StargateClient : IStargateClient
    {
        private readonly string BaseUrl;

        /// <summary>
        /// Major version the backend must report. RegisterAsync compares it with the first
        /// dot-separated part of the response version, and ValidateBaseUrl rejects URLs ending in
        /// '/v' followed by it.
        /// </summary>
        private const string STARGATE_VERSION = "1";

        private readonly ICommander Commander;

        public Action<IStargateClient, StargateMessageEvent> OnMessageReceived { get; set; }
        public Action<IStargateClient, StargateErrorEvent> OnError { get; set; }
        public Action<IStargateClient, StargateDisconnectEvent> OnDisconnect { get; set; }

        private string ValidateBaseUrl(string base_url)
        {
            if (string.IsNullOrEmpty(base_url))
            {
                throw new ArgumentException("Please provide a valid base URL.");
            }

            // https://docs.microsoft.com/en-us/dotnet/api/system.net.websockets.clientwebsocket.connectasync
            if (!base_url.StartsWith("wss://"))
            {
                base_url = "wss://" + base_url;
            }

            if (base_url.EndsWith("/") || base_url.EndsWith("/v" + STARGATE_VERSION))
            {
                throw new ArgumentException("Please do not include a path in the base URL.");
            }

            return base_url;
        }

        public StargateClient(string base_url, IAuthenticationClient authentication_client, double keepAliveSeconds = 0)
        {
            BaseUrl = ValidateBaseUrl(base_url);
            
            // A negative keepAliveSeconds passes null options, so no keep-alive is configured. A
            // value of 0 selects 585 seconds, and any positive value is used as given; for
            // example, 30 gives TimeSpan.FromSeconds(30). Each keep-alive message comes from
            // KeepAliveReqBuilder.
            Commander = new WebSocketCommander(keepAliveSeconds < 0 ? null : new ClientOptionsKeepAlive(TimeSpan.FromSeconds(keepAliveSeconds == 0 ? 585 : keepAliveSeconds), KeepAliveReqBuilder));
            // A message consumed by a registered command is not raised again on OnMessageReceived.
            // In all three relays the commander sender is replaced with this client.
            Commander.OnMessageReceived += (ICommander sender, StargateMessageEvent evt) => {
                if (!TryProcessClientCommand(evt))
                    OnMessageReceived?.Invoke(this, evt);
            };
            Commander.OnError += (ICommander sender, StargateErrorEvent evt) => {
                OnError?.Invoke(this, evt);
            };
            Commander.OnDisconnect += (ICommander sender, StargateDisconnectEvent evt) => {
                OnDisconnect?.Invoke(this, evt);
            };

            AuthenticationClient = authentication_client;
            CommandRegister = new CommandRegister();
            Commands = new List<ICommand>();
        }

        public List<ICommand> Commands { get; private set; }

        public ICommandRegister CommandRegister { get; private set; }

        public IAuthenticationClient AuthenticationClient { get; }

        /// <summary>
        /// Allows one instance per exact runtime type. Adding the same instance again does nothing,
        /// while a different instance of an already-added type throws ArgumentException. Because
        /// the type comparison is exact, a subclass counts as a separate type.
        /// </summary>
        public void AddCommand(ICommand command)
        {
            var type = command.GetType();
            var existingCommand = Commands.Where(c => c.GetType() == type).FirstOrDefault();
            if (existingCommand != null && existingCommand != command)
                throw new ArgumentException($"Command implementation of type {type.Name} has already been added.");
            if (existingCommand == null)
                Commands.Add(command);
        }

        /// <summary>
        /// Resolves Tcommand from the container, supplying this client as the named argument
        /// 'client'. It then goes through AddCommand, so the same duplicate rules apply.
        /// </summary>
        public void AddCommand<Tcommand>(Common.Container.IIocContainer container) where Tcommand : ICommand
        {
            var command = container.Resolve<Tcommand>(new[] {
                new KeyValuePair<string, object>("client", this)
            });
            AddCommand(command);
        }

        /// <summary>
        /// Returns true only when the message matches the request, OK-reply or error-reply shape
        /// and a registered command reports IsSupported for it. The shapes are tested in that
        /// order, so a payload that fits several shapes is handled as the first one it fits. When
        /// several commands support it, the earliest added command wins.
        /// </summary>
        bool TryProcessClientCommand(StargateMessageEvent evt)
        {
            if (evt.JsonObject == null)
                return false;

            // This untyped conversion is used only for the shape checks. Inside the matching
            // branch, the typed payload is deserialized again from the same token.
            var messageType = ((Newtonsoft.Json.Linq.JToken)evt.JsonObject)?.ToObject<object>();
            if (CommandPayloadValidator.IsCommandRequestPayload(messageType)) {
                var commandPayload = ((Newtonsoft.Json.Linq.JToken)evt.JsonObject).ToObject<CommandRequestPayload>();

                var command = Commands.FirstOrDefault(c => c.IsSupported(commandPayload));
                if (command == null) return false;

                command.ProcessCommandMessage(commandPayload);
                return true;

            } else if (CommandPayloadValidator.IsCommandOkReplyPayload(messageType)) {
                var commandPayload = ((Newtonsoft.Json.Linq.JToken)evt.JsonObject).ToObject<CommandOkReplyPayload>();

                var command = Commands.FirstOrDefault(c => c.IsSupported(commandPayload));
                if (command == null) return false;

                command.ProcessOkReplyMessage(commandPayload);
                return true;

            } else if (CommandPayloadValidator.IsCommandErrorReplyPayload(messageType)) {
                var commandPayload = ((Newtonsoft.Json.Linq.JToken)evt.JsonObject).ToObject<CommandErrorReplyPayload>();

                var command = Commands.FirstOrDefault(c => c.IsSupported(commandPayload));
                if (command == null) return false;

                command.ProcessErrorReplyMessage(commandPayload);
                return true;

            }
            return false;
        }

        public Task InitAsync()
        {
            return Commander.ConnectAsync(BaseUrl);
        }

        /// <summary>
        /// Builds a new ping message with only the command set in the header and no payload.
        /// </summary>
        private StargateMessage KeepAliveReqBuilder()
        {
            return new StargateMessage()
            {
                Header = new StargateMessageHeader()
                {
                    Command = MessageTypeEnum.Ping
                }
            };
        }

        /// <summary>
        /// Returns part idx of a version that splits on '.' into exactly three parts. It returns
        /// null for an empty version, for idx outside 0..2, or for any other part count. Example:
        /// ('1.4.2', 0) gives '1', while '1.4' gives null.
        /// </summary>
        string ExtractVersionSemantic(string version, int idx)
        {
            if (string.IsNullOrEmpty(version))
                return null;
            if (idx < 0 || idx > 2)
                return null;

            var strs = version.Split('.');
            if (strs.Length != 3)
                return null;

            return strs[idx];
        }

        /// <summary>
        /// Refreshes the token first only when the latest response has expired and a refresh token
        /// exists; otherwise GetAccessToken is called directly. If the backend's major version
        /// fails the check, StargateGenericClientException is thrown instead of returning the
        /// response.
        /// </summary>
        public async Task<RegisterResponse> RegisterAsync(string client_name, string client_version, string host_os, string host_name, string host_user)
        {
            if (AuthenticationClient.IsLatestSuccessResponseExpired() && AuthenticationClient.HasRefreshToken)
            {
                await AuthenticationClient.RefreshToken();
            }

            var token = await AuthenticationClient.GetAccessToken();

            var response = await Commander.SendAsync<RegisterResponse, RegisterMessagePayload>(new StargateMessage<RegisterMessagePayload>()
            {
                Header = { Command = MessageTypeEnum.Register },
                Payload = new RegisterMessagePayload()
                {
                    AuthToken = token,
                    ClientVersion = client_version,
                    ClientName = client_name,
                    HostOs = host_os,
                    HostName = host_name,
                    HostUser = host_user,
                }
            });

            // Example: a Version of '1.2.0' yields '1' and passes. '2.0.0' yields '2' and throws
            // with 'v2 system.' A value of '1.2' or null yields null and throws with 'unknown
            // version.'
            var sg_ver = ExtractVersionSemantic(response.Version, 0);
            if (string.IsNullOrEmpty(sg_ver) || sg_ver != STARGATE_VERSION)
            {
                var err = $"Incompatible versions: This SDK requires a ElviDex Stargate v{STARGATE_VERSION} backend system. However, the URL '{BaseUrl}' points to a Stargate ";
                if (string.IsNullOrEmpty(sg_ver))
                    err += "system of unknown version.";
                else
                {
                    err += "v" + sg_ver + " system.";
                }

                throw new StargateGenericClientException(err);
            }

            return response;
        }

        public Task<IEnumerable<ClientModel>> ListFrontendClients()
        {
            return Commander.SendAsync<IEnumerable<ClientModel>>(new StargateMessage()
            {
                Header = { Command = MessageTypeEnum.ListFrontendClients }
            });
        }

        public Task<IEnumerable<ClientModel>> ListBackendClients()
        {
            return Commander.SendAsync<IEnumerable<ClientModel>>(new StargateMessage()
            {
                Header = { Command = MessageTypeEnum.ListBackendClients }
            });
        }

        /// <summary>
        /// Maps each client model to its Id and delegates to the string-id overload.
        /// </summary>
        public Task ForwardMessage(object payload, params ClientModel[] clients)
        {
            return ForwardMessage(payload, clients.Select(x => x.Id).ToArray());
        }

        public Task ForwardMessage(object payload, params string[] clients_ids)
        {
            // Targets carries the recipient ids, and the payload object is attached as given.
            return Commander.SendAsync(new StargateMessage()
            {
                Header = { 
                    Command = MessageTypeEnum.ForwardMessage,
                    Targets = clients_ids.ToList(),
                },
                Payload = payload
            });
        }

        public Task DisconnectClients(params string[] ids)
        {
            return Commander.SendAsync(new StargateMessage()
            {
                Header = {
                    Command = MessageTypeEnum.DisconnectClients,
                    Targets = new List<string>(ids),
                },
            });
        }

        /// <summary>
        /// Same message as the string overload, with the Targets taken from each model's Id.
        /// </summary>
        public Task DisconnectClients(params ClientModel[] clients)
        {
            return Commander.SendAsync(new StargateMessage()
            {
                Header = {
                    Command = MessageTypeEnum.DisconnectClients,
                    Targets = clients.Select(x => x.Id).ToList(),
                },
            });
        }

        /// <summary>
        /// Disposes only the commander built in the constructor; the authentication client passed
        /// in is not disposed here.
        /// </summary>
        public void Dispose()
        {
            Commander.Dispose();
        }
    }
}
