using System.Collections.Generic;
using Grasshopper.Kernel;
using ElviDex.Public.Assets;
using ElviDex.Public.Export;

namespace ElviDex.Public.Grasshopper.Export
{
    /// <summary>
    /// General exporter for all types. While this is technically geometry export we always decompose geometries 
    /// into parameter data for correctness, because sub-types always require different formats.
    /// </summary>
    public interface IGhGeneralExporter : IExport
    {
        /// <summary>
        /// Creates the asset(s) directly from the provided parameter, using the 'fileType' as hint for the
        /// output asset.
        ///
        /// @! This is only supported for geometries.
        /// </summary>
        IEnumerable<IAsset> ExportData(IGH_Param param, string fileType);


        /// <summary>
        /// This method prepares the geometry for export, generating a set of assets retrieved by the provided options object.
        /// </summary>
        IEnumerable<IAsset> ExportData(IGH_Param param, IExportOptions options);

        /// <summary>
        /// Exports the given data to one asset, in the format of the options.
        /// </summary>
        IAsset ExportData(IEnumerable<global::Grasshopper.Kernel.Types.IGH_Goo> goos, IExportOptions options);
    }
}
