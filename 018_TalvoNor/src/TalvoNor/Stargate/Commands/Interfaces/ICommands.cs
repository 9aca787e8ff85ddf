using ElviDex.SDK.Stargate.Dto.Commands;

namespace ElviDex.SDK.Stargate.Commands.Interfaces
{
    /// <summary>The "BAKE_DATA" command (see <see cref="BakeDataCommand"/>).</summary>
    public interface IBakeDataCommand : IBatchReplyCommand<BakeDataCommandDto, BakeDataReplyDto> { }

    /// <summary>Handles a "BAKE_DATA" command sent to this client.</summary>
    public interface IBakeDataCommandHandler : ICommandHandler<BakeDataCommandDto, BakeDataReplyDto> { }

    /// <summary>The "GET_DATA" command (see <see cref="GetDataCommand"/>).</summary>
    public interface IGetDataCommand : IBatchReplyCommand<GetDataCommandDto, GetDataReplyDto> { }

    /// <summary>Handles a "GET_DATA" command sent to this client.</summary>
    public interface IGetDataCommandHandler : ICommandHandler<GetDataCommandDto, GetDataReplyDto> { }

    /// <summary>The "GET_SUPPORTED_DATA" command (see <see cref="GetSupportedDataCommand"/>).</summary>
    public interface IGetSupportedDataCommand : IBatchReplyCommand<GetSupportedDataCommandDto, GetSupportedDataReplyDto> { }

    /// <summary>Handles a "GET_SUPPORTED_DATA" command sent to this client.</summary>
    public interface IGetSupportedDataCommandHandler : ICommandHandler<GetSupportedDataCommandDto, GetSupportedDataReplyDto> { }

    /// <summary>The "PREPARE_MODEL" command (see <see cref="PrepareModelCommand"/>).</summary>
    public interface IPrepareModelCommand : IBatchReplyCommand<PrepareModelCommandDto, PrepareModelReplyDto> { }

    /// <summary>Handles a "PREPARE_MODEL" command sent to this client.</summary>
    public interface IPrepareModelCommandHandler : ICommandHandler<PrepareModelCommandDto, PrepareModelReplyDto> { }

    /// <summary>The "STATUS" command (see <see cref="StatusCommand"/>).</summary>
    public interface IStatusCommand : IBatchReplyCommand<StatusCommandDto, StatusReplyDto> { }

    /// <summary>Handles a "STATUS" command sent to this client.</summary>
    public interface IStatusCommandHandler : ICommandHandler<StatusCommandDto, StatusReplyDto> { }

    /// <summary>The "EXPORT_FILE" command (see <see cref="ExportFileCommand"/>).</summary>
    public interface IExportFileCommand : IBatchReplyCommand<ExportFileCommandDto, ExportFileReplyDto> { }

    /// <summary>Handles an "EXPORT_FILE" command sent to this client.</summary>
    public interface IExportFileCommandHandler : ICommandHandler<ExportFileCommandDto, ExportFileReplyDto> { }

    /// <summary>The "DUMMY_NO_REPLY_EXAMPLE" command (see <see cref="DummyNoReplyCommand"/>).</summary>
    public interface IDummyNoReplyCommand : INoReplyCommand<DummyNoReplyExampleCommandDto> { }

    /// <summary>Handles a "DUMMY_NO_REPLY_EXAMPLE" command sent to this client.</summary>
    public interface IDummyNoReplyCommandHandler : ICommandHandler<DummyNoReplyExampleCommandDto, object> { }

    /// <summary>The "DUMMY_ACK_REPLY_EXAMPLE" command (see <see cref="DummyAckReplyCommand"/>).</summary>
    public interface IDummyAckReplyCommand : IAckReplyCommand<DummyAckReplyExampleCommandDto> { }
}
