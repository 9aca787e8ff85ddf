/*
 * Holds per-format Rhino export settings and turns them into the text of a Rhino command-line
 * export script. SetExportFormat lets the base class accept and record the format, then registers
 * the option keys and value types a caller may set for it. User-set values sit in the base class's
 * Properties. GetRhinoExportCommand reads the stored format, gets those values from
 * GetUserOptionsString and fixed per-format settings from GetUnmodifiableOptionsString, and lays
 * them out around the quoted file path and the _Enter presses each exporter's prompts need.
 * GetSupportedRhinoObjectTypes gives the object types to select for the same format. The format
 * has to be set, by the format-taking constructor or SetExportFormat, before any of these return
 * useful output.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Rhino.DocObjects;
using ElviDex.Public.Export;
using ElviDex.Public.Misc;

namespace ElviDex.Public.Rhino.Export
{
    /// <summary>
    /// Options for exporting Rhino objects.
    /// </summary>
    public class RhObjectExporterOptions : ExportOptionsBase, IRhObjectExporterOptions
    {
        /// <summary>
        /// Default constructor. Use SetExportFormat() after calling this constructor,
        /// or alternatively use another constructor that lets you pass the export format in.
        /// </summary>
        /// <param name="propertyFactory"></param>
        /// <param name="cultureInfoProvider"></param>
        /// <param name="exportUtilities"></param>
        public RhObjectExporterOptions(IPropertyFactory propertyFactory, ICultureInfoProvider cultureInfoProvider, IExportUtilities exportUtilities) :
            base(propertyFactory, cultureInfoProvider, exportUtilities)
        {
        }

        /// <summary>
        /// Constructor. The export format will be initialized to <paramref name="format"/>, no need to call SetExportFormat().
        /// </summary>
        /// <param name="format"></param>
        /// <param name="propertyFactory"></param>
        /// <param name="cultureInfoProvider"></param>
        /// <param name="exportUtilities"></param>
        public RhObjectExporterOptions(ExportFormat format, IPropertyFactory propertyFactory, ICultureInfoProvider cultureInfoProvider, IExportUtilities exportUtilities) :
            base(propertyFactory, cultureInfoProvider, exportUtilities)
        {
            // Registers the format-specific permitted inputs at construction; the bool result of
            // SetExportFormat is not checked here.
            SetExportFormat(format);
        }

        /// <summary>
        /// Copy ctor.
        /// </summary>
        /// <param name="options"></param>
        public RhObjectExporterOptions(IRhObjectExporterOptions options) : base(options)
        {
        }

        /// <summary>
        /// Property list of mostly unmodifiable options added servers side by default according to the
        /// Rhino UI script output and the Rhino export scripting documentation.
        /// </summary>
        /// <param name="rhinoVersion"></param>
        /// <returns></returns>
        private IPropertyList GetUnmodifiableOptionsForFileFormat(int rhinoVersion)
        {
            // A new list is built on every call, so nothing piles up between calls. DWG, DXF, DAE,
            // SKP, 3dm and any other format without a case below return an empty list.
            IPropertyList scriptOptions = PropertyFactory.PropertyList();

            switch (GetExportFormat())
            {
                case ExportFormat.Format3ds:
                    // For 3ds, lights and views are switched off only when the version is 7; any
                    // other version adds nothing for this format.
                    if (rhinoVersion == 7)
                    {
                        scriptOptions.AddProperty(PropertyFactory.Create("SaveLights", "No"));
                        scriptOptions.AddProperty(PropertyFactory.Create("SaveViews", "No"));
                    }
                    break;
                case ExportFormat.FormatFbx:
                    // FBX always gets the two settings after this block, mesh output and Phong
                    // materials. The lights and views settings come before them only for version
                    // 7, so version 7 yields four properties and other versions two.
                    if (rhinoVersion == 7)
                    {
                        scriptOptions.AddProperty(PropertyFactory.Create("ExportLights", "No"));
                        scriptOptions.AddProperty(PropertyFactory.Create("ExportViews", "No"));
                    }
                    scriptOptions.AddProperty(PropertyFactory.Create("ExportNurbsObjectsAs", "Mesh"));
                    scriptOptions.AddProperty(PropertyFactory.Create("ExportMaterialsAs", "Phong"));
                    break;
                case ExportFormat.FormatStl:
                    scriptOptions.AddProperty(PropertyFactory.Create("ExportUnfinishedObjects", "Yes"));
                    scriptOptions.AddProperty(PropertyFactory.Create("UseSimpleDialog", "No"));
                    // STL always gets two settings; UseSimpleParameters is a third that is added
                    // only for version 6.
                    if (rhinoVersion == 6)
                    {
                        scriptOptions.AddProperty(PropertyFactory.Create("UseSimpleParameters", "No"));
                    }
                    break;
                case ExportFormat.FormatStp:
                    // Only FormatStp has a case here; FormatStep goes to the default branch and
                    // gets nothing, and Stp itself gets its one property only for version 6.
                    if (rhinoVersion == 6)
                    {
                        scriptOptions.AddProperty(PropertyFactory.Create("LetImportingApplicationSetColorForBlackObjects", "No"));
                    }
                    break;
                case ExportFormat.FormatObj:
                    scriptOptions.AddProperty(PropertyFactory.Create("Geometry", "Mesh"));
                    scriptOptions.AddProperty(PropertyFactory.Create("ExportRhinoGroupOrLayerNames", "DoNotExportGroupNames"));
                    scriptOptions.AddProperty(PropertyFactory.Create("ExportMaterialDefinitions", "No"));
                    scriptOptions.AddProperty(PropertyFactory.Create("VertexWelding", "Unmodified"));

                    // The n-gon setting depends on the version: 6 gets CreateNGons=No, 7 gets
                    // NgonMode=Preserve, and any other version gets neither.
                    if (rhinoVersion == 6)
                    {
                        scriptOptions.AddProperty(PropertyFactory.Create("CreateNGons", "No"));
                    }
                    else if (rhinoVersion == 7)
                    {
                        scriptOptions.AddProperty(PropertyFactory.Create("NgonMode", "Preserve"));
                    }
                    break;
                case ExportFormat.Format3dm:
                default:
                    break;
            }

            return scriptOptions;
        }

        /// <summary>
        /// Set the user committed export options and not the options automatically added by the server.
        /// Set default values.
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        public override bool SetExportFormat(ExportFormat format)
        {
            // The base call decides whether the format is accepted at all; on false this returns
            // before PermittedInputs is touched.
            if (!base.SetExportFormat(format))
            {
                //Unsupported
                return false;
            }

            // Each case registers key names together with the .NET type their value must have, and
            // these keys become the _Key names written by GetUserOptionsString. A format with no
            // case here, such as 3ds, registers no extra inputs but still returns true.
            switch (format)
            {
                case ExportFormat.Format3dm:
                    PermittedInputs.Add("Version", typeof(int));
                    break;
                // DWG and DXF share one list of inputs. In the full export path these values go
                // into the AutoCAD scheme edit script, not into the export command itself.
                case ExportFormat.FormatDwg:
                case ExportFormat.FormatDxf:
                    PermittedInputs.Add("SurfacesAs", typeof(DwgDxfSurfacesAs));
                    PermittedInputs.Add("MeshesAs", typeof(DwgDxfMeshesAs));
                    PermittedInputs.Add("Project", typeof(DwgDxfProject));
                    PermittedInputs.Add("FullLayerPaths", typeof(bool));
                    PermittedInputs.Add("ColorMethod", typeof(DwgDxfColorMethod));
                    PermittedInputs.Add("ArcNormals", typeof(DwgDxfArcNormals));
                    PermittedInputs.Add("UseLwPolys", typeof(bool));
                    PermittedInputs.Add("LinesAs", typeof(DwgDxfLinesAs));
                    PermittedInputs.Add("ArcsAs", typeof(DwgDxfArcsAs));
                    PermittedInputs.Add("PolylinesAs", typeof(DwgDxfPolylinesAs));
                    PermittedInputs.Add("PolycurvesAs", typeof(DwgDxfPolycurvesAs));
                    PermittedInputs.Add("UseMaxAngle", typeof(bool));
                    PermittedInputs.Add("MaxAngle", typeof(double));
                    PermittedInputs.Add("UseChordHeight", typeof(bool));
                    PermittedInputs.Add("ChordHeight", typeof(double));
                    PermittedInputs.Add("UseSegLength", typeof(bool));
                    PermittedInputs.Add("SegLength", typeof(double));
                    PermittedInputs.Add("ExplodePolycurves", typeof(bool));
                    PermittedInputs.Add("SplitAtKinks", typeof(bool));
                    PermittedInputs.Add("Simplify", typeof(bool));
                    PermittedInputs.Add("SimplifyTol", typeof(double));
                    break;
                // YUp is registered for both OBJ and FBX, but only for whichever format is being
                // set on this call.
                case ExportFormat.FormatObj:
                    PermittedInputs.Add("EndOfLine", typeof(ObjEndOfLine));
                    PermittedInputs.Add("YUp", typeof(bool));
                    PermittedInputs.Add("WrapLongLines", typeof(bool));
                    PermittedInputs.Add("WritePrecision", typeof(int));
                    PermittedInputs.Add("ExportMeshTextureCoordinates", typeof(bool));
                    PermittedInputs.Add("ExportMeshVertexNormals", typeof(bool));
                    PermittedInputs.Add("ExportMeshVertexColors", typeof(bool));
                    PermittedInputs.Add("VertexColorFormat", typeof(ObjExportMeshVertexColorFormat0to1));
                    PermittedInputs.Add("ExportOpenMeshes", typeof(bool));
                    PermittedInputs.Add("ExportRhinoObjectNames", typeof(ObjExportRhinoObjectNames));
                    break;
                case ExportFormat.FormatStl:
                    // Any key that contains ExportFileAs is moved to the end of the options string
                    // by GetUserOptionsString, whatever order it was set in.
                    PermittedInputs.Add("ExportFileAs", typeof(StlExportFileAs));
                    break;
                case ExportFormat.FormatStep:
                case ExportFormat.FormatStp:
                    // Step and Stp share these inputs, although only Stp gets a fixed option in
                    // GetUnmodifiableOptionsForFileFormat.
                    PermittedInputs.Add("Schema", typeof(StpSchema));
                    PermittedInputs.Add("ExportParameterSpaceCurves", typeof(bool));
                    PermittedInputs.Add("SplitClosedSurfaces", typeof(bool));
                    break;
                case ExportFormat.FormatDae:
                    PermittedInputs.Add("Title", typeof(string));
                    PermittedInputs.Add("Designer", typeof(string));
                    PermittedInputs.Add("Description", typeof(string));
                    PermittedInputs.Add("Copyright", typeof(string));
                    PermittedInputs.Add("LicenseTerms", typeof(string));
                    PermittedInputs.Add("Rating", typeof(string));
                    PermittedInputs.Add("MoveOutputToPositiveXYZOctant", typeof(bool));
                    break;
                case ExportFormat.FormatFbx:
                    PermittedInputs.Add("YUp", typeof(bool));
                    PermittedInputs.Add("ExportVertexNormals", typeof(bool));
                    PermittedInputs.Add("ExportFileAs", typeof(FbxExportFileAs));
                    break;
                case ExportFormat.FormatSkp:
                    PermittedInputs.Add("SaveAsType", typeof(SketchupSaveAsType));
                    PermittedInputs.Add("ExportPlanarRegionsAsPolygons", typeof(bool));
                    PermittedInputs.Add("CullUnnecessaryVertices", typeof(bool));
                    PermittedInputs.Add("MinimumFaceCount", typeof(int));
                    break;
            }

            return true;
        }

        /// <summary>
        /// Returns the recommended rhino object types to include in the exported file.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ObjectType> GetSupportedRhinoObjectTypes()
        {
            // Each branch below fills the list for one format or format group. A format that
            // matches no branch returns an empty list, and the exporter then finds no object of a
            // supported type.
            var fileFormat = GetExportFormat();
            var permittedRhinoObjectTypes = new List<ObjectType>();
            // 3dm accepts the widest range, including SubD, Extrusion and InstanceReference
            // objects.
            if (GetExportFormat() == ExportFormat.Format3dm)
            {
                permittedRhinoObjectTypes.Add(ObjectType.Point);
                permittedRhinoObjectTypes.Add(ObjectType.PointSet);
                permittedRhinoObjectTypes.Add(ObjectType.Curve);
                permittedRhinoObjectTypes.Add(ObjectType.Surface);
                permittedRhinoObjectTypes.Add(ObjectType.Brep);
                permittedRhinoObjectTypes.Add(ObjectType.Mesh);
                permittedRhinoObjectTypes.Add(ObjectType.Annotation);
                permittedRhinoObjectTypes.Add(ObjectType.TextDot);
                permittedRhinoObjectTypes.Add(ObjectType.Hatch);
                permittedRhinoObjectTypes.Add(ObjectType.SubD);
                permittedRhinoObjectTypes.Add(ObjectType.Extrusion);
                permittedRhinoObjectTypes.Add(ObjectType.InstanceReference);
            }
            else if (GetExportFormat() == ExportFormat.Format3ds)
            {
                // 3ds accepts meshes only.
                permittedRhinoObjectTypes.Add(ObjectType.Mesh);
            }
            else if (GetExportFormat() == ExportFormat.FormatDwg || GetExportFormat() == ExportFormat.FormatDxf)
            {
                permittedRhinoObjectTypes.Add(ObjectType.Point);
                permittedRhinoObjectTypes.Add(ObjectType.Curve);
                permittedRhinoObjectTypes.Add(ObjectType.Surface);
                permittedRhinoObjectTypes.Add(ObjectType.Brep);
                permittedRhinoObjectTypes.Add(ObjectType.Mesh);
                permittedRhinoObjectTypes.Add(ObjectType.Annotation);
                permittedRhinoObjectTypes.Add(ObjectType.Hatch);
                permittedRhinoObjectTypes.Add(ObjectType.InstanceReference);
            }
            else if (GetExportFormat() == ExportFormat.FormatStl || GetExportFormat() == ExportFormat.FormatObj)
            {
                // STL and OBJ take only mesh objects, so breps, surfaces and extrusions passed in
                // are left out of the selection rather than converted here.
                permittedRhinoObjectTypes.Add(ObjectType.Mesh);
            }
            else if (GetExportFormat() == ExportFormat.FormatStep || GetExportFormat() == ExportFormat.FormatStp)
            {
                permittedRhinoObjectTypes.Add(ObjectType.Point);
                permittedRhinoObjectTypes.Add(ObjectType.Curve);
                permittedRhinoObjectTypes.Add(ObjectType.Surface);
                permittedRhinoObjectTypes.Add(ObjectType.Brep);
            }
            else if (GetExportFormat() == ExportFormat.FormatDae || GetExportFormat() == ExportFormat.FormatFbx)
            {
                permittedRhinoObjectTypes.Add(ObjectType.Mesh);
                permittedRhinoObjectTypes.Add(ObjectType.InstanceReference);
            }
            else if (fileFormat == ExportFormat.FormatSkp)
            {
                permittedRhinoObjectTypes.Add(ObjectType.Mesh);
                permittedRhinoObjectTypes.Add(ObjectType.Surface);
                permittedRhinoObjectTypes.Add(ObjectType.Curve);
                permittedRhinoObjectTypes.Add(ObjectType.InstanceReference);
            }
            return permittedRhinoObjectTypes;
        }

        /// <summary>
        /// Return the script required by the the Rhino Export commands: &lt; -_Export ... _Enter &gt;
        /// </summary>
        /// <param name="filePath">The file path of the exported file</param>
        /// <param name="saveSmall">Will get ignored by the 3dm, DWG/DXF exporters</param>
        /// <param name="geometryOnly">Will get ignored by the 3dm, DWG/DXF exporters</param>
        /// <param name="saveTextures">Will get ignored by the 3dm, DWG/DXF exporters</param>
        /// <param name="saveNotes">Will be removed for the other exporters</param>
        /// <param name="savePluginData">Will be removed for the other exporters</param>
        /// <returns></returns>
        public string GetRhinoExportCommand(string filePath, bool saveSmall = true, bool geometryOnly = false,
            bool saveTextures = false, bool saveNotes = false, bool savePluginData = true)
        {
            var fileFormat = GetExportFormat();
            // The fixed switches always come first. For STL with one user option it traces to
            // "-_Export _SaveSmall=_Yes _GeometryOnly=_No _SaveTextures=_No _SaveNotes=_No
            // _SavePlugInData=_Yes "out.stl" _ExportFileAs=<value> _ExportUnfinishedObjects=Yes
            // _UseSimpleDialog=No _Enter _Enter".
            StringBuilder rhinoExportCommand = new StringBuilder("-_Export ");
            // The path is wrapped in double quotes so that a path containing spaces reaches the
            // script as a single token.
            filePath = $"\"{filePath}\"";

            //Note that script might contain "_Enter" for the STL exporter, and "_Enter _Enter" for the DWG/DXF exporter
            rhinoExportCommand.Append($"_SaveSmall={BoolToString(saveSmall)} ");
            rhinoExportCommand.Append($"_GeometryOnly={BoolToString(geometryOnly)} ");
            rhinoExportCommand.Append($"_SaveTextures={BoolToString(saveTextures)} ");
            rhinoExportCommand.Append($"_SaveNotes={BoolToString(saveNotes)} ");
            // No space follows this last switch; every branch below starts its text with a space.
            rhinoExportCommand.Append($"_SavePlugInData={BoolToString(savePluginData)}");

            // Only 3dm puts the options before the path, so that the quoted path ends the command.
            if (GetExportFormat() == ExportFormat.Format3dm)
            {
                rhinoExportCommand.Append($" {GetUserOptionsString()} {GetUnmodifiableOptionsString()} {filePath}");
            }
            else if (GetExportFormat() == ExportFormat.Format3ds)
            {
                // 3ds ends with two _Enter presses, one appended on the next line.
                rhinoExportCommand.Append($" {filePath} {GetUserOptionsString()} {GetUnmodifiableOptionsString()} _Enter");
                rhinoExportCommand.Append($" _Enter");
            }
            else if (GetExportFormat() == ExportFormat.FormatDxf || GetExportFormat() == ExportFormat.FormatDwg)
            {
                // DXF and DWG get no option tokens here. The export uses the AutoCAD scheme named
                // ElviDex, which must already exist and hold the options before this script runs,
                // as the exporter's DWG/DXF setup provides.
                rhinoExportCommand.Append($" {filePath} _Scheme \"ElviDex\" _Enter");
            }
            else if (GetExportFormat() == ExportFormat.FormatObj)
            {
                rhinoExportCommand.Append($" {filePath} {GetUserOptionsString()} {GetUnmodifiableOptionsString()} _Enter _Enter");
                //the first _Enter will press the "Advanced >" button, the second _Enter will "Export"
            }
            else if (GetExportFormat() == ExportFormat.FormatStl)
            {
                rhinoExportCommand.Append($" {filePath} {GetUserOptionsString()} {GetUnmodifiableOptionsString()} _Enter");
                //This works whether or not the "All >" button was pressed manually before
                rhinoExportCommand.Append($" _Enter");
            }
            else if (GetExportFormat() == ExportFormat.FormatStep || GetExportFormat() == ExportFormat.FormatStp)
            {
                // Step and Stp, DAE and SKP all use the same layout: path, user options, fixed
                // options, one _Enter.
                rhinoExportCommand.Append($" {filePath} {GetUserOptionsString()} {GetUnmodifiableOptionsString()} _Enter");
            }
            else if (GetExportFormat() == ExportFormat.FormatDae)
            {
                rhinoExportCommand.Append($" {filePath} {GetUserOptionsString()} {GetUnmodifiableOptionsString()} _Enter");
            }
            else if (GetExportFormat() == ExportFormat.FormatFbx)
            {
                // FBX puts the fixed options before the user options, the reverse of the other
                // formats, and adds a second _Enter.
                rhinoExportCommand.Append($" {filePath} {GetUnmodifiableOptionsString()} {GetUserOptionsString()} _Enter");
                rhinoExportCommand.Append($" _Enter");
            }
            else if (fileFormat == ExportFormat.FormatSkp)
            {
                //Due to the way the Sketchup UI (at least for Rhino 7) works, no unmodifiable options are set
                //This will export .skp files (Sketchup 8.0 and later v5.2 files)
                rhinoExportCommand.Append($" {filePath} {GetUserOptionsString()} {GetUnmodifiableOptionsString()} _Enter");
            }
            else
            {
                // Any format without a branch yields null instead of a script.
                return null;
            }

            return rhinoExportCommand.ToString();
        }

        /// <summary>
        /// Returns "_Yes" or "_No".
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        private string BoolToString(bool b)
        {
            // Rhino script answers use the underscore-prefixed tokens _Yes and _No.
            return b ? "_Yes" : "_No";
        }

        /// <summary>
        /// Return the user specified options in a Rhino script string format.
        /// Booleans are converted to _Yes and _No.
        /// Addtionally, "ThreeD" values are converted to "3d" in order to comply with the names found in the 
        /// user input parameter definition by the FBX, DAE, DXF, DWG, OBJ istances.
        /// </summary>
        /// <returns></returns>
        public string GetUserOptionsString()
        {
            // Properties are written in the order they are enumerated, separated by single spaces.
            // For example, YUp=true and WritePrecision=10 give "_YUp=_Yes _WritePrecision=10".
            var optionsString = string.Empty;
            // Collected apart from the other options and appended after all of them.
            var exportFileAsString = string.Empty; //comes last, lowercase, e.g. ExportFileAs=_Binary
            foreach (var property in Properties)
            {
                var value = property.ValueToString();
                // Booleans are tested by ValueType before the ThreeD replacement, so only values
                // of other types are rewritten.
                if (property.ValueType == PropertyType.Boolean)
                {
                    value = BoolToString((bool)property.Value);
                }
                else if (value.Contains("ThreeD"))
                {
                    // Every occurrence is replaced, so a value such as AsThreeD would become As3d.
                    value = value.Replace("ThreeD", "3d");
                }

                // The match is on a substring of the key. If several keys match, only the last one
                // is kept.
                if (property.Key.Contains("ExportFileAs"))
                {
                    exportFileAsString = $"_{property.Key}={value}";
                }
                else
                {
                    // A separator is added only once something has been written, so the string
                    // never begins with a space.
                    if (optionsString != string.Empty)
                    {
                        optionsString += " ";
                    }

                    if (property.ValueType == PropertyType.String)
                    {
                        // String values use a space instead of "=" and are quoted with any
                        // embedded double quotes stripped, so a Title of My "big" part is written
                        // as _Title "My big part".
                        optionsString += $"_{property.Key} \"{value.Replace("\"", string.Empty)}\"";
                    }
                    else
                    {
                        optionsString += $"_{property.Key}={value}";
                    }
                }
            }

            // The held-back ExportFileAs option goes last, with a space in front only when other
            // options came before it.
            if (exportFileAsString != string.Empty)
            {
                if (optionsString != string.Empty)
                {
                    optionsString += " ";
                }
                optionsString += exportFileAsString;
            }

            return optionsString;
        }

        /// <summary>
        /// Return the unmodifiable options defined in the Rhino export documentation   in a Rhino script string format.
        /// </summary>
        /// <returns></returns>
        public string GetUnmodifiableOptionsString()
        {
            var optionsString = string.Empty;
            // The version 7 set of fixed options is always used here.
            var scriptOptions = GetUnmodifiableOptionsForFileFormat(7);
            foreach (var property in scriptOptions.Properties)
            {
                if (optionsString != string.Empty)
                {
                    optionsString += " ";
                }

                // Values are written exactly as stored, without an added underscore, so 3ds gives
                // "_SaveLights=No _SaveViews=No". An empty list gives an empty string.
                optionsString += $"_{property.Key}={property.Value}";
            }

            return optionsString;
        }

        /// <summary>
        /// Return user options +"  " + unmodifiable options
        /// </summary>
        /// <returns></returns>
        public string GetOptionsString()
        {
            string script = GetUserOptionsString();
            // The space is added only when there are user options. If both parts are empty the
            // result is "", and if only the fixed part is empty the result ends with a space.
            if (script.Length > 0)
            {
                script += " ";
            }
            script += GetUnmodifiableOptionsString();
            return script;
        }
    }
}
