using ElviDex.SDK.Stargate.Commands.Interfaces;
using ElviDex.SDK.Stargate.Dto.Commands;
using ElviDex.SDK.Stargate.Validators;

namespace ElviDex.SDK.Stargate.Commands
{
    /// <summary>
    /// Represents the "ExportFile" command.
    /// </summary>
    public class ExportFileCommand : BatchReplyBaseCommand<ExportFileCommandDto, ExportFileReplyDto>, IExportFileCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExportFileCommand"/> class.
        /// </summary>
        /// <param name="handler">The handler to be attached to the command. <c>null</c> if a handler will be attached later</param>
        /// <param name="client">The client to use for this command</param>
        public ExportFileCommand(IStargateClient client, IExportFileCommandHandler handler = null) :
            base(
                client,
                "EXPORT_FILE",
                ExportFileCommandPayloadValidator.IsCommandDto,
                ExportFileCommandPayloadValidator.IsReplyDto,
                handler,
                60 )
        { }
    }
}
