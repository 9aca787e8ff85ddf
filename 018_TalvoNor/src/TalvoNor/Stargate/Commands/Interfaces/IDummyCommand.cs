using System;
using System.Threading.Tasks;
using ElviDex.SDK.Stargate.Dto.Commands;
using System.Collections.Generic;

namespace ElviDex.SDK.Stargate.Commands.Interfaces
{
    public interface IDummyCommand
    {
        /// <summary>
        /// Sends the no reply example command.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="timeout">Timeout in milliseconds.</param>
        /// <param name="clientIds">ClientIDs selecting the recipients of the command.</param>
        Task SendNoReplyExampleCommand(DummyNoReplyExampleCommandDto data, int? timeout = null, params string[] clientIds);

        /// <summary>
        /// Registers the callback for DummyNoReplyExampleCommand command.
        /// </summary>
        /// <param name="handler">The callback with incoming payload.</param>
        void RegisterNoReplyExampleHandler(Func<DummyNoReplyExampleCommandDto, Task> handler);

        /// <summary>
        /// Sends the ack reply command.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="timeout">Timeout in milliseconds.</param>
        /// <param name="clientIds">ClientIDs selecting the recipients of the command.</param>
        Task SendAckReplyExampleCommand(DummyAckReplyExampleCommandDto data, int? timeout = null, params string[] clientIds);

        /// <summary>
        /// Registers the callback for DummyAckRequestExample command.
        /// </summary>
        /// <param name="handler">The callback with incoming payload.</param>
        void RegisterAckReplyExampleHandler(Func<DummyAckReplyExampleCommandDto, Task> handler);

        /// <summary>
        /// Sends SendBatchReplyExampleCommand command.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="timeout">Timeout in milliseconds.</param>
        /// <param name="clientIds">ClientIDs selecting the recipients of the command.</param>
        Task<List<DummyBatchReplyExampleReplyDto>> SendBatchReplyExampleCommand(DummyBatchReplyExampleCommandDto data,
            int? timeout = null, params string[] clientIds);

        /// <summary>
        /// Registers the callback for DummyBatchRequestExample command.
        /// </summary>
        /// <param name="handler">The callback with incoming payload.</param>
        void RegisterBatchReplyExampleHandler(Func<DummyBatchReplyExampleCommandDto, Task<DummyBatchReplyExampleReplyDto>> handler);
    }
}
