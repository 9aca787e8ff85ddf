namespace ElviDex.Public.Rhino.Export
{
    /// <summary>
    /// Names of the STL export options (as RhObjectExporterOptions permits them).
    /// </summary>
    public static class StlExportOptionNames
    {
        public const string ExportFileAs = "ExportFileAs";
    }

    /// <summary>
    /// Names of the STEP export options (as RhObjectExporterOptions permits them).
    /// </summary>
    public static class StpExportOptionNames
    {
        public const string Schema = "Schema";
        public const string ExportParameterSpaceCurves = "ExportParameterSpaceCurves";
        public const string SplitClosedSurfaces = "SplitClosedSurfaces";
    }

    /// <summary>
    /// Names of the OBJ export options (as RhObjectExporterOptions permits them).
    /// </summary>
    public static class ObjExportOptionNames
    {
        public const string EndOfLine = "EndOfLine";
        public const string YUp = "YUp";
        public const string WrapLongLines = "WrapLongLines";
        public const string WritePrecision = "WritePrecision";
        public const string ExportMeshTextureCoordinates = "ExportMeshTextureCoordinates";
        public const string ExportMeshVertexNormals = "ExportMeshVertexNormals";
        public const string ExportMeshVertexColors = "ExportMeshVertexColors";
        public const string VertexColorFormat = "VertexColorFormat";
        public const string ExportOpenMeshes = "ExportOpenMeshes";
        public const string ExportRhinoObjectNames = "ExportRhinoObjectNames";
    }

    /// <summary>
    /// The OBJ export options, by name.
    /// </summary>
    public enum ObjExportOptions
    {
        YUp,
        WrapLongLines,
        WritePrecision,
        ExportMeshTextureCoordinates,
        ExportMeshVertexNormals,
        ExportMeshVertexColors,
        ExportOpenMeshes,
        ExportRhinoObjectNames
    }

    /// <summary>
    /// The FBX export options, by name.
    /// </summary>
    public enum FbxExportOptions
    {
        YUp,
        ExportVertexNormals,
        ExportFileAs
    }

    /// <summary>
    /// The 3MF export options, by name.
    /// </summary>
    public enum _3mfExportOptions
    {
        Title,
        Designer,
        Description,
        Copyright,
        LicenseTerms,
        Rating,
        MoveOutputToPositiveXYZOctant
    }

    /// <summary>
    /// The stream export options, by name.
    /// </summary>
    public enum StreamExportOptions
    {
        ContentType,
        FileExtension
    }
}
