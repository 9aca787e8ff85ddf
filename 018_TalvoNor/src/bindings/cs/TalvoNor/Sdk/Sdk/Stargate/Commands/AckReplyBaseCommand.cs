using System.Threading.Tasks;
using System;
using ElviDex.SDK.Stargate.Dto.Commands;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.SDK.Stargate.Commands.Interfaces;

namespace ElviDex.SDK.Stargate.Commands
{
    /// <summary>
    /// Base class for ACK commands
    /// </summary>
    /// <typeparam name="Tdata">The expected type for the data</typeparam>
    public class AckReplyBaseCommand<Tdata> : BaseCommand, IAckReplyCommand<Tdata>
    {
        #region Fields
        private string Identifier;
        private int? DefaultTimeout;
        private Func<object,bool> RequestValidator;

        /// <summary>
        /// The handler for this command
        /// </summary>
        public ICommandHandler<Tdata, object> Handler { get; private set; }

        #endregion

        #region CTOR

        /// <summary>
        /// Initializes a new instance of the <see cref="AckReplyBaseCommand{Tdata}"/> class.
        /// </summary>
        /// <param name="client">The client to use for this command</param>
        /// <param name="identifier">Command name</param>
        /// <param name="requestValidator">Validator function for the data</param>
        /// <param name="handler">The handler to be attached to the command. <c>null</c> if a handler will be attached later</param>
        /// <param name="defaultTimeout">The default timeout for this command</param>
        public AckReplyBaseCommand(
            IStargateClient client,
            string identifier,
            Func<object, bool> requestValidator,
            ICommandHandler< Tdata, object > handler,
            int? defaultTimeout
            ) : base(client)
        {
            Identifier = identifier;
            RequestValidator = requestValidator;
            Handler = handler;
            DefaultTimeout = defaultTimeout;
        }
        #endregion

        #region ICommand
        /// <inheritdoc />
        public override bool IsSupported(CommandCommonPayload payload)
        {
            return payload.Command == Identifier;
        }

        /// <inheritdoc />
        public override Task ProcessCommandMessage(CommandRequestPayload payload)
        {
            if (!IsSupported(payload))
            {
                throw new StargateException("Can not handle command " + payload.Command);
            }

            if (!RequestValidator(payload.Data))
            {
                throw new StargateException("Invalid request payload for command " + payload.Command);
            }

            return InvokeHandler(payload, payload.Data, Handler);
        }

        /// <inheritdoc />
        public override void ProcessOkReplyMessage(CommandOkReplyPayload payload)
        {
            if (payload.Response == null)
            {
                throw new StargateException("Cannot process reply-message without response-payload");
            }

            if (!IsSupported(payload))
            {
                throw new StargateException("Can not handle command " + payload.Command);
            }

            Register.UpdateCommand(payload.Response.Topic, payload.Sender, payload.Data, null);
        }
    
        #endregion

        #region  ISendBaseCommand

        /// <inheritdoc />
        public Task Send(Tdata data, int? timeout = null, params string[] clientIds)
        {
            return SendCommand<object>(data, clientIds, Identifier, CommandResponseType.Ack, timeout ?? DefaultTimeout);
        }

        /// <inheritdoc />
        public Task Send(Tdata data, string clientId, int? timeout = null)
        {
            return SendCommand<object>(data, clientId, Identifier, CommandResponseType.Ack, timeout ?? DefaultTimeout);
        }

        /// <inheritdoc />
        public void SetHandler(ICommandHandler<Tdata, object> handler)
        {
            Handler = handler;
        }

        /// <inheritdoc />
        public void SetHandler(Func<Tdata, Task> handler)
        {
            Handler = new CommandHandler<Tdata, object>(async (data) => { await handler(data); return null; });
        }

        #endregion
    }
}
