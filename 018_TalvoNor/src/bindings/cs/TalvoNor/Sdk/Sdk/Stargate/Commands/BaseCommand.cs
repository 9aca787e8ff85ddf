using System;
using ElviDex.SDK.Stargate.Commands.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElviDex.SDK.Stargate.Dto.Commands;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.SDK.Stargate.Commands
{
    /// <summary>
    /// Provides a base class for commands.
    /// </summary>
    public abstract class BaseCommand : ICommand
    {
        #region Fields

        /// <summary>
        /// The default timeout for commands in seconds
        /// </summary>
        protected int DefaultCommandTimeout { get { return 60; } }

        /// <summary>
        /// Access to the register
        /// </summary>
        protected ICommandRegister Register { get { return Client.CommandRegister; } }

        /// <summary>
        /// Access to the client
        /// </summary>
        private IStargateClient Client { get; set; }

        #endregion

        #region CTOR
     
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseCommand"/> class and adds it to the client.
        /// </summary>
        /// <param name="client">The client to use for this command</param>
        public BaseCommand(IStargateClient client)
        {
            Client = client;
            client.AddCommand(this);
        }
        #endregion

        #region Methods

        /// <inheritdoc />
        public abstract Task ProcessCommandMessage(CommandRequestPayload payload);

        /// <inheritdoc />
        public abstract void ProcessOkReplyMessage(CommandOkReplyPayload payload);

        /// <inheritdoc />
        public virtual void ProcessErrorReplyMessage(CommandErrorReplyPayload payload)
        {
            var errDescription = payload.Error.Message + " [sent by client " + payload.Sender + "]";
            Register.UpdateCommand(payload.Response.Topic, payload.Sender, null, errDescription);
        }

        /// <inheritdoc />
        public abstract bool IsSupported(CommandCommonPayload payload);

        /// <summary>
        /// Send a command to a client. This method uses this class' internal CommandRegister to register any replies properly.
        /// </summary>
        /// <typeparam name="Treply">The expected type of the reply to the command</typeparam>
        /// <param name="data">The command data</param>
        /// <param name="clientId">The client to which to send this</param>
        /// <param name="command">The command identifier</param>
        /// <param name="response_type">The reply type requested. If not null, the response topic will be set automatically</param>
        /// <param name="timeout">The timeout in seconds after which the automatic reply will be sent</param>
        /// <returns></returns>
        protected async Task<Treply> SendCommand<Treply>(object data, string clientId, string command, CommandResponseType? response_type = null, int? timeout = null)
        {
            var replies = await SendCommand<Treply>(data, new string[] { clientId }, command, response_type, timeout);
            return replies == null ? default : replies[0];
        }

        /// <summary>
        /// Send a command to clients. This method uses this class' internal CommandRegister to register any replies properly.
        /// </summary>
        /// <typeparam name="Treply">The expected type of the reply to the command</typeparam>
        /// <param name="data">The command data</param>
        /// <param name="clients">The clients to which to send this</param>
        /// <param name="command">The command identifier</param>
        /// <param name="response_type">The reply type requested. If not null, the response topic will be set automatically</param>
        /// <param name="timeout">The timeout in seconds after which the automatic reply will be sent</param>
        /// <returns></returns>
        protected async Task<List<Treply>> SendCommand<Treply>(object data, string[] clients, string command, CommandResponseType? response_type = null, int? timeout = null)
        {
            var cmd_message = new CommandRequestPayload()
            {
                Command = command,
                Data = data ?? new Dictionary<string, object>()
            };

            if (response_type.HasValue && response_type != CommandResponseType.Reply)
            {
                cmd_message.Response = new CommandResponse()
                {
                    Type = (CommandResponseType)response_type,
                    Topic = $"{command}-{Guid.NewGuid()}"
                };

                var result = Register.RegisterCommand<Treply>(
                    cmd_message.Response.Topic,
                    clients,
                    TimeSpan.FromSeconds(timeout is null || timeout <= 0 ? DefaultCommandTimeout : (int)timeout));

                await Client.ForwardMessage(cmd_message, clients);

                return await result;
            }
            else
            {
                await Client.ForwardMessage(cmd_message, clients);

                return null;
            }
        }

        /// <summary>
        /// Sends a simple reply message without any type of data.
        /// </summary>
        /// <param name="payload">The payload received with the command</param>
        /// <param name="data">The data to send in the reply message</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">
        /// When the payload does not specify a valid response field
        /// </exception>
        private async Task SendOkReply(CommandRequestPayload payload, object data = null)
        {
            if (payload.Response.Type == CommandResponseType.Reply)
            {
                throw new ArgumentException("Refusing to reply to a command message which is already a reply.");
            }

            var replyPayload = new CommandOkReplyPayload()
            {
                Command = payload.Command,
                Response = new CommandResponse()
                {
                    Topic = payload.Response?.Topic,
                    Type = CommandResponseType.Reply
                },
                Data = data ?? new Dictionary<string, object>()
            };

            await Client.ForwardMessage(replyPayload, new[] { payload.Sender });
        }

        /// <summary>
        /// Sends an error reply message.
        /// </summary>
        /// <param name="payload">The payload received with the command</param>
        /// <param name="message">The error message to send in the reply message</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">
        /// When the payload does not specify a valid response field
        /// </exception>
        private async Task SendErrorReply(CommandRequestPayload payload, string message)
        {
            if (message == null)
            {
                throw new ArgumentException("No error message was provided.");
            }

            if (payload.Response.Type == CommandResponseType.Reply)
            {
                throw new ArgumentException("Refusing to reply to a command message which is already a reply.");
            }

            var replyPayload = new CommandErrorReplyPayload()
            {
                Command = payload.Command,
                Response = new CommandResponse()
                {
                    Topic = payload.Response?.Topic,
                    Type = CommandResponseType.Reply
                },
                Error = new CommandError()
                {
                    Message = message
                }
            };

            await Client.ForwardMessage(replyPayload, new[] { payload.Sender });
        }

        /// <summary>
        /// Invokes the handler, handling asynchronous responses and catching errors
        /// </summary>
        /// <typeparam name="Tdata">The type of input data expected</typeparam>
        /// <typeparam name="Treply">The type of reply expected</typeparam>
        /// <param name="payload">The payload of the command</param>
        /// <param name="data">The data for this command</param>
        /// <param name="handler">The handler. If not set, will be handled as if there was no handler attached</param>
        /// <returns></returns>
        /// <exception cref="StargateException">
        /// When either data or Treply are invalid
        /// </exception>
        protected async Task InvokeHandler<Tdata, Treply>(CommandRequestPayload payload, object data, ICommandHandler<Tdata, Treply> handler = null)
        {
            if (handler == null)
            {
                if (payload.Response != null)
                {
                    await SendErrorReply(payload, "No handler has been registered for this command.");
                }

                return;
            }

            if (!(data is JObject))
            {
                throw new StargateException($"Data is a {data.GetType()}, expected it to be a JObject.");
            }

            var parsedData = ((JObject)data).ToObject<Tdata>();

            if (payload.Response?.Type == CommandResponseType.Ack)
            {
                await SendOkReply(payload);
            }

            Treply res = default;

            string? errorMessage = null;

            try
            {
                res = await handler.Handle(parsedData);
            }
            catch (Exception ex)
            {
                errorMessage = "Error in handler - function: " + ex.Message;
            }

            if (payload.Response?.Type == CommandResponseType.Batch)
            {
                if (errorMessage != null)
                {
                    await SendErrorReply(payload, errorMessage);
                }
                else
                {
                    await SendOkReply(payload, res);
                }
            }
        }

        /// <summary>
        /// Invokes the handler, handling asynchronous responses and catching errors. If handler is null, will try to reply
        /// with an error.
        /// </summary>
        /// <typeparam name="Tdata">The type of input data expected</typeparam>
        /// <param name="payload">The payload of the command</param>
        /// <param name="data">The data for this command</param>
        /// <param name="handler">The handler. If not set, will be handled as if there was no handler attached</param>
        /// <returns></returns>
        /// <exception cref="StargateException">
        /// When the data is invalid
        /// </exception>
        protected  Task InvokeHandler<Tdata>(CommandRequestPayload payload, object data, ICommandHandler<Tdata, object> handler = null)
        {
            // Attach a null handler to properly generate type.
            if (handler == null)
            {
                return InvokeHandler<Tdata, object>(payload, data, (ICommandHandler<Tdata, object>)null);
            }

            return InvokeHandler<Tdata, object>(payload, data, handler);
        }
        #endregion
    }
}
