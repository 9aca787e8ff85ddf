using System.Threading.Tasks;
using ElviDex.SDK.Stargate.Dto.Commands;

namespace ElviDex.SDK.Stargate.Commands.Interfaces
{
    public interface IBaseCommand
    {
        /// <summary>
        /// Determines whether this command is supported.
        /// </summary>
        /// <param name="payload">The payload.</param>
        bool IsSupported(CommandCommonPayload payload);

        /// <summary>
        /// Handles reply (ok) messages from other clients, will call declared callback with payload
        /// </summary>
        /// <param name="payload">DTO with information for the command</param>
        void ProcessOkReplyMessage(CommandOkReplyPayload payload);

        /// <summary>
        /// Handles error reply messages from other clients, raises error with given payload and sender 
        /// </summary>
        /// <param name="payload">DTO with information for the command</param>
        void ProcessErrorReplyMessage(CommandErrorReplyPayload payload);

        /// <summary>
        /// Process a command message and call callback.
        /// </summary>
        /// <param name="payload">DTO with information for the command</param>
        Task ProcessCommandMessage(CommandRequestPayload payload);
    }
}
