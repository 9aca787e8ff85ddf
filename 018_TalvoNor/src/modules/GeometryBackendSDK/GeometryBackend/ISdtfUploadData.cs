using ElviDex.SDK.GeometryBackend.DTO;
using System;
using System.IO;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// Sdtf upload data (see <see cref="SdtfUploadData"/>).
    /// </summary>
    public interface ISdtfUploadData
    {
        Stream Stream { get; }

        string Namespace { get; }
    }

    /// <summary>
    /// Sdtf upload result (see <see cref="SdtfUploadResult"/>).
    /// </summary>
    public interface ISdtfUploadResult
    {
        bool Success { get; }

        Exception Exception { get; }

        GeometryBackendAssetDefinitionDto Dto { get; }
    }
}
