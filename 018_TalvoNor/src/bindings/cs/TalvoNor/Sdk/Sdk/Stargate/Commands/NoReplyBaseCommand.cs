using System.Threading.Tasks;
using System;
using ElviDex.SDK.Stargate.Dto.Commands;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.SDK.Stargate.Commands.Interfaces;

namespace ElviDex.SDK.Stargate.Commands
{
    /// <summary>
    /// Base class for commands that don't respond.
    /// </summary>
    /// <typeparam name="Tdata">The expected type for the data</typeparam>
    public class NoReplyBaseCommand<Tdata> : BaseCommand, INoReplyCommand<Tdata>
    {
        private string Identifier;
        private Func<object,bool> RequestValidator;

        /// <summary>
        /// The handler for this command
        /// </summary>
        public ICommandHandler<Tdata, object> Handler { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="NoReplyBaseCommand{Tdata}"/> class.
        /// </summary>
        /// <param name="client">The client to use for this command</param>
        /// <param name="identifier">Command name</param>
        /// <param name="requestValidator">Data payload validator</param>
        /// <param name="handler">The handler to be attached to the command. <c>null</c> if a handler will be attached later</param>
        public NoReplyBaseCommand(
            IStargateClient client,
            string identifier,
            Func<object, bool> requestValidator,
            ICommandHandler<Tdata, object> handler
            ) : base(client) 
        {
            Identifier = identifier;
            RequestValidator = requestValidator;
            Handler = handler;
        }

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

            return InvokeHandler<Tdata>(payload, payload.Data, Handler);
        }

        /// <inheritdoc />
        public override void ProcessOkReplyMessage(CommandOkReplyPayload payload)
        {
            throw new StargateException("Can not handle reply for command (fire and forget) " + payload.Command);
        }
        #region ISendNoReplyBaseCommand

        /// <inheritdoc />
        public Task Send(Tdata data, params string[] clientIds)
        {
            return SendCommand<object>(data, clientIds, Identifier, null);
        }

        /// <inheritdoc />
        public Task Send(Tdata data, string clientId)
        {
            return SendCommand<object>(data, clientId, Identifier, null);
        }

        /// <inheritdoc />
        public void SetHandler(ICommandHandler<Tdata, object> handler)
        {
            Handler = handler;
        }

        /// <inheritdoc />
        public void SetHandler(Func<Tdata,Task> handler)
        {
            Handler = new CommandHandler<Tdata, object> (async (data) => { await handler(data); return null; });
        }

        #endregion
    }
}
