using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using ElviDex.SDK.Stargate.Dto.Commands;
using ElviDex.SDK.Stargate.Commands.Interfaces;
using ElviDex.SDK.Stargate.Validators;
using ElviDex.SDK.Util;

namespace ElviDex.SDK.Stargate.Commands
{
    /// <summary>
    /// Command class for dummy commands, e.g. no-reply command, ack-reply command, batch-reply command
    /// </summary>
    public class DummyCommand : BaseCommand, IDummyCommand
    {
        // User handlers
        private Func<DummyNoReplyExampleCommandDto, Task> userNoReplyExampledHandler;
        private Func<DummyAckReplyExampleCommandDto, Task> userAckReplyExampleHandler;
        private Func<DummyBatchReplyExampleCommandDto, Task<DummyBatchReplyExampleReplyDto>> userBatchReplyExampleHandler;

        /// <summary>Client Command types</summary>
        private enum DummyCommandTypeEnum
        {
            [EnumMember(Value = "DUMMY_NO_REPLY_EXAMPLE")] DUMMY_NO_REPLY_EXAMPLE,
            [EnumMember(Value = "DUMMY_ACK_REPLY_EXAMPLE")] DUMMY_ACK_REPLY_EXAMPLE,
            [EnumMember(Value = "DUMMY_BATCH_REPLY_EXAMPLE")] DUMMY_BATCH_REPLY_EXAMPLE
        }

        /// <summary>
        /// Dummy client command
        /// </summary>
        /// <param name="client">The Stargate client</param>
        public DummyCommand(IStargateClient client) : base(client)
        {
        }

        /// <summary>
        /// Determines if DummyCommand supports the incoming command message.
        /// </summary>
        /// <param name="payload">dto with information</param>
        /// <returns>True if DummyCommand supports this command, False if not</returns>
        public override bool IsSupported(CommandCommonPayload payload)
        {
            return Enum.TryParse(payload.Command, out DummyCommandTypeEnum cmdType);
        }

        /// <summary>
        /// Process the incoming command message.
        /// </summary>
        /// <param name="payload">dto with information</param>
        public override Task ProcessCommandMessage(CommandRequestPayload payload)
        {
            if (!Enum.TryParse(payload.Command, out DummyCommandTypeEnum cmdType))
            {
                throw new StargateException($"Can not handle command {payload.Command}");
            }

            switch (cmdType)
            {
                case DummyCommandTypeEnum.DUMMY_NO_REPLY_EXAMPLE:
                    DummyCommandPayloadValidator.IsNoReplyExampleCommandDto(payload.Data);
                    return InvokeHandler<DummyNoReplyExampleCommandDto>(payload, payload.Data, AsHandler(userNoReplyExampledHandler));
                case DummyCommandTypeEnum.DUMMY_ACK_REPLY_EXAMPLE:
                    DummyCommandPayloadValidator.IsAckReplyExampleCommandDto(payload.Data);
                    return InvokeHandler<DummyAckReplyExampleCommandDto>(payload, payload.Data, AsHandler(userAckReplyExampleHandler));
                case DummyCommandTypeEnum.DUMMY_BATCH_REPLY_EXAMPLE:
                    DummyCommandPayloadValidator.IsBatchReplyExampleCommandDto(payload.Data);
                    return InvokeHandler<DummyBatchReplyExampleCommandDto, DummyBatchReplyExampleReplyDto>(payload, payload.Data, AsHandler(userBatchReplyExampleHandler));
                default:
                    throw new StargateException($"Can not handle command {payload.Command}");
            }
        }

        private static ICommandHandler<Tdata, object> AsHandler<Tdata>(Func<Tdata, Task> handler) => handler == null ? null : new CommandHandler<Tdata, object>(async data => { await handler(data); return null; });
        private static ICommandHandler<Tdata, Treply> AsHandler<Tdata, Treply>(Func<Tdata, Task<Treply>> handler) => handler == null ? null : new CommandHandler<Tdata, Treply>(handler);

        /// <summary>
        /// Processes a reply (OK) message for a command by invoking callback with a data object.
        /// </summary>
        /// <param name="payload">dto with information</param>
        public override void ProcessOkReplyMessage(CommandOkReplyPayload payload)
        {
            if (payload.Response == null)
            {
                throw new StargateException("Cannot process reply-message without response-payload");
            }

            if (!Enum.TryParse(payload.Command, out DummyCommandTypeEnum cmdType))
            {
                throw new StargateException($"Can not handle command {payload.Command}");
            }

            switch (cmdType)
            {
                case DummyCommandTypeEnum.DUMMY_NO_REPLY_EXAMPLE:
                    throw new StargateException("Can not handle reply for command (fire and forget) " + payload.Command);
                case DummyCommandTypeEnum.DUMMY_ACK_REPLY_EXAMPLE:
                    Register.UpdateCommand(payload.Response.Topic, payload.Sender, payload.Data, null);
                    break;
                case DummyCommandTypeEnum.DUMMY_BATCH_REPLY_EXAMPLE:
                    DummyCommandPayloadValidator.IsBatchReplyExampleReplyDto(payload.Data);
                    Register.UpdateCommand(payload.Response.Topic, payload.Sender, payload.Data, null);
                    break;
                default:
                    throw new StargateException("Invalid dummy client commant " + payload.Command);
            }
        }

        /// <summary>
        /// Sends the no reply example command.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="timeout">Timeout in milliseconds.</param>
        /// <param name="clients">ClientIDs selecting the recipients of the command.</param>
        public Task SendNoReplyExampleCommand(DummyNoReplyExampleCommandDto data, int? timeout = null, params string[] clients)
        {
            return SendCommand<object>(data, clients, DummyCommandTypeEnum.DUMMY_NO_REPLY_EXAMPLE.GetEnumMemberValue(), null, timeout);
        }

        /// <summary>
        /// Registers the callback for DummyNoReplyExampleCommand command.
        /// </summary>
        /// <param name="handler">The callback with incoming payload.</param>
        public void RegisterNoReplyExampleHandler(Func<DummyNoReplyExampleCommandDto, Task> handler)
        {
            userNoReplyExampledHandler = handler;
        }

        /// <summary>
        /// Sends the ack reply command.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="timeout">Timeout in milliseconds.</param>
        /// <param name="clients">ClientIDs selecting the recipients of the command.</param>
        public Task SendAckReplyExampleCommand(DummyAckReplyExampleCommandDto data, int? timeout = null, params string[] clients)
        {
            return SendCommand<object>(data, clients, DummyCommandTypeEnum.DUMMY_ACK_REPLY_EXAMPLE.GetEnumMemberValue(), CommandResponseType.Ack, timeout);
        }

        /// <summary>
        /// Registers the callback for DummyAckRequestExample command.
        /// </summary>
        /// <param name="handler">The callback with incoming payload.</param>
        public void RegisterAckReplyExampleHandler(Func<DummyAckReplyExampleCommandDto, Task> handler)
        {
            userAckReplyExampleHandler = handler;
        }

        /// <summary>
        /// Sends SendBatchReplyExampleCommand command.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="timeout">Timeout in milliseconds.</param>
        /// <param name="clients">ClientIDs selecting the recipients of the command.</param>
        public Task<List<DummyBatchReplyExampleReplyDto>> SendBatchReplyExampleCommand(DummyBatchReplyExampleCommandDto data,
            int? timeout = null, params string[] clients)
        {
            return SendCommand<DummyBatchReplyExampleReplyDto>(data, clients, DummyCommandTypeEnum.DUMMY_BATCH_REPLY_EXAMPLE.GetEnumMemberValue(),
                CommandResponseType.Batch, timeout);
        }

        /// <summary>
        /// Registers the callback for DummyBatchRequestExample command.
        /// </summary>
        /// <param name="handler">The callback with incoming payload.</param>
        public void RegisterBatchReplyExampleHandler(Func<DummyBatchReplyExampleCommandDto, Task<DummyBatchReplyExampleReplyDto>> handler)
        {
            userBatchReplyExampleHandler = handler;
        }
    }
}
