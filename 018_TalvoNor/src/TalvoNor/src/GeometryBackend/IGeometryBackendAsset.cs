using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// An output or export asset on the geometry backend (see <see cref="GeometryBackendAsset"/>).
    /// </summary>
    public interface IGeometryBackendAsset
    {
        int Size { get; }

        string Format { get; }

        string ContentType { get; }

        string Filename { get; }

        string OutputId { get; }

        string ExportId { get; }

        Task<Stream> GetStream();
    }
}
