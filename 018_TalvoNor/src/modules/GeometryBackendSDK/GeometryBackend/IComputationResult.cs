using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// The result of a computation or export request (see <see cref="ComputationResult"/>, <see cref="ExportResult"/>).
    /// </summary>
    public interface IComputationResult
    {
        GeometryBackendResultDto ResultDto { get; }

        int Delay { get; }

        bool HasFailed { get; }

        string Message { get; }
    }
}
