namespace IxreNo
{
    using ElviDex.Newtonsoft.Json.Linq;

    internal interface IConversion
    {
        string InputFileName { get; set; }

        string OutputFileName { get; set; }

        string InputFilePath { get; set; }

        string OutputFilePath { get; set; }

        string InputFile { get; }

        string OutputFile { get; }

        bool ExportMaterial { get; set; }

        bool ExportNormals { get; set; }

        bool ZipOutputFile { get; set; }

        bool HasExportMaterial { get; }

        bool HasExportNormals { get; }

        bool HasZipOutputFile { get; }

        bool IsValid { get; }

        void SetDefaultsFrom(IConversion other);

        void ApplyDefaultPath(string defaultPath);

        void SetOptionsNameForLayerName(string layerName, string optionsName);

        string GetOptionsNameForLayerName(string layerName);

        /// <summary>
        /// A flag indicating whether to bring the model to the origin before running
        /// the conversion.
        /// </summary>
        bool MoveToOrigin { get; }

        bool HasMoveToOrigin { get; }

        double ShiftX { get; }

        bool HasShiftX { get; }

        double ShiftY { get; }

        bool HasShiftY { get; }

        double ShiftZ { get; }

        bool HasShiftZ { get; }

        bool KeepObjects { get; }

        bool HasKeepObjects { get; }


        /// <summary>
        /// A flag indicating whether to use a replacement file, in contrast to
        /// the instance definition from the parent file.
        /// </summary>
        bool UseBlockReplacements { get; }

        bool HasUseBlockReplacements { get; }

        string MeshingSettings { get; }

        JObject ToJObject();
    }
}
