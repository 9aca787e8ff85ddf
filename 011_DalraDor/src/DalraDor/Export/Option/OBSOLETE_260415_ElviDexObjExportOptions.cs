/*
 * Builds OBJ export options from nine optional inputs. They cover line endings, axis mapping, line
 * wrapping, numeric precision, four mesh-data switches and how Rhino object names are written. The
 * class carries the Obsolete attribute, and hidden exposure keeps it off the component toolbar.
 * SolveInstance reads each input in turn and records one option per input. Both text inputs are
 * matched case-insensitively against enum names; an unrecognized value in either reports an error
 * and returns before the output is set. AddedToDocument offers both enums' names as value lists on
 * those two text inputs.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;

namespace DalraDor.Export.Option
{
    /// <summary>
    /// The attribute makes the compiler warn wherever this type is referenced in code.
    /// </summary>
    [Obsolete("Please use the latest version of the \"Obj Export Options\" component.")]
    public class OBSOLETE_260415_ElviDexObjExportOptions : ElviDexExportOptionsBase
    {
        /// <summary>
        /// These indices come from RegisterInputParams. SolveInstance reads all of them, and
        /// AddedToDocument reads the two value-list inputs.
        /// </summary>
        private int _idxInpEndOfLine;
        private int _idxInpYup;
        private int _idxInpWrapLongLines;
        private int _idxInpWritePrecision;
        private int _idxInpExportMeshTextureCoordinates;
        private int _idxInpExportMeshVertexNormals;
        private int _idxInpExportMeshVertexColors;
        private int _idxInpExportOpenMeshes;
        private int _idxInpExportRhinoObjectNames;
        /// <summary>
        /// Possible Value List Options for the 'ObjEndOfLine' Option.
        /// </summary>
        private List<string> eolValueListOptions =
            ConvertEnumToList<ElviDex.Public.Rhino.Export.ObjEndOfLine>();
        
        /// <summary>
        /// Possible Value List Options for the 'ObjExportRhinoObjectNames' Option.
        /// </summary>
        private List<string> exportRhinoObjectNamesOption =
            ConvertEnumToList<ElviDex.Public.Rhino.Export.ObjExportRhinoObjectNames>();
        
        public OBSOLETE_260415_ElviDexObjExportOptions()
            : base("Obj Export Options", "ExportObj", "Export to an obj file and configure which export options to use.")
        {
        }

        /// <summary>
        /// Hidden exposure removes the component from the toolbar, while instances already placed
        /// in a document still solve.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        /// <inheritdoc />
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Unwired inputs take these defaults: CRLF, Y-up true, no wrapping, 17 digits and
            // DoNotExportObjectNames. The four mesh-data booleans have no default and arrive as
            // null.
            _idxInpEndOfLine = pManager.AddTextParameter("End Of Line", "EoL",
                "Character encoding of line endings.", GH_ParamAccess.item, "CRLF");
            _idxInpYup = pManager.AddBooleanParameter("YUp", "YUp", "Map Rhino Z to OBJ Y",
                GH_ParamAccess.item, true);
            _idxInpWrapLongLines = pManager.AddBooleanParameter("Wrap Long Lines", "W",
                "Wrap Long Lines", GH_ParamAccess.item, false);
            // 17 is also the upper bound that SolveInstance accepts.
            _idxInpWritePrecision = pManager.AddIntegerParameter("Write Precision", "P",
                "Number of significant digits.", GH_ParamAccess.item, 17);
            _idxInpExportMeshTextureCoordinates = pManager.AddBooleanParameter(
                "Texture Coordinates", "T", "Export mesh texture coordinates.",
                GH_ParamAccess.item);
            _idxInpExportMeshVertexNormals = pManager.AddBooleanParameter(
                "Vertex Normals", "N", "Export mesh vertex normals.",
                GH_ParamAccess.item);
            _idxInpExportMeshVertexColors = pManager.AddBooleanParameter(
                "Mesh Colors", "C", "Export mesh vertex colors.",
                GH_ParamAccess.item);
            _idxInpExportOpenMeshes = pManager.AddBooleanParameter(
                "Open Meshes", "O", "Export open meshes.", GH_ParamAccess.item);
            _idxInpExportRhinoObjectNames = pManager.AddTextParameter(
                "Export Rhino Object names ", "E",
                "Use Rhino object names to define groups in the OBJ file.", GH_ParamAccess.item,
                "DoNotExportObjectNames");
            
            // Every input is optional, so the component can solve with nothing connected and fall
            // back to the defaults above.
            pManager[_idxInpEndOfLine].Optional = true;
            pManager[_idxInpYup].Optional = true;
            pManager[_idxInpWrapLongLines].Optional = true;
            pManager[_idxInpWritePrecision].Optional = true;
            pManager[_idxInpExportMeshTextureCoordinates].Optional = true;
            pManager[_idxInpExportMeshVertexNormals].Optional = true;
            pManager[_idxInpExportMeshVertexColors].Optional = true;
            pManager[_idxInpExportOpenMeshes].Optional = true;
            pManager[_idxInpExportRhinoObjectNames].Optional = true;
        }

        /// <inheritdoc />
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            base.RegisterOutputParams(pManager);
        }
        
        public override void AddedToDocument(GH_Document document)
        {
            // Both value lists are attached using indices set during construction, before the base
            // implementation runs.
            this.AddValueListOptions(_idxInpEndOfLine, eolValueListOptions);
            this.AddValueListOptions(_idxInpExportRhinoObjectNames, exportRhinoObjectNamesOption);
            base.AddedToDocument(document);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            ElviDex.Public.Rhino.Export.IRhObjectExporterOptions exportOptions =
                SdForGhIocContainer.RhObjectExporterOptionsFactory.CreateDefaultOptions();
            // The format is set to obj before any option is added.
            exportOptions.SetExportFormat(ElviDex.Public.Export.ExportFormat.FormatObj);

            // *** ObjEndOfLine ***
            ElviDex.Public.Rhino.Export.ObjEndOfLine? eol = null;
            string inputEoL = null;
            // The text is null only when nothing reaches the input. eol then stays null and is
            // still stored below.
            DA.GetData(_idxInpEndOfLine, ref inputEoL);
            if (inputEoL != null)
            {
                // The match is case-insensitive: "crlf", "CRLF" and "CrLf" all select CRLF.
                // Anything else is rejected, including values with surrounding spaces.
                switch (inputEoL.ToLower())
                {
                    case "crlf":
                        eol = ElviDex.Public.Rhino.Export.ObjEndOfLine.CRLF;
                        break;
                    case "cr":
                        eol = ElviDex.Public.Rhino.Export.ObjEndOfLine.CR;
                        break;
                    case "lf":
                        eol = ElviDex.Public.Rhino.Export.ObjEndOfLine.LF;
                        break;
                    default:
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                            "Export format has to be either CRLF or LF or CR");
                        // Returning skips every later option and SetData, so an invalid line
                        // ending leaves this solve without an options object.
                        return;
                }
            }
            // This option is keyed by the literal text EndOfLine. The other options take their
            // keys from ObjExportOptions member names.
            exportOptions.SetExportOption("EndOfLine", eol);

            //*** Yup ***
            bool? yUp = null;
            DA.GetData(_idxInpYup, ref yUp);
            // Null and false are both stored as false. The default of true applies when the input
            // is unwired.
            if (yUp == true)
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.ObjExportOptions.YUp.ToString(),
                    true);
            }
            else
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.ObjExportOptions.YUp.ToString(),
                    false);
            }

            //*** WrapLongLines ***
            bool? wrapLongLines = null;
            DA.GetData(_idxInpWrapLongLines, ref wrapLongLines);
            if (wrapLongLines == true)
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.ObjExportOptions.WrapLongLines.ToString(),
                    true);
            }
            else
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.ObjExportOptions.WrapLongLines.ToString(),
                    false);
            }

            //*** WritePrecision ***
            int? precision = null;
            // _precision holds the raw input and precision holds only a validated value, so
            // rejected input is stored as null.
            int? _precision = null;
            DA.GetData(_idxInpWritePrecision, ref _precision);
            if (_precision != null)
            {
                // The accepted range is 1 to 17 inclusive: 0 and 18 raise an error, while 1 and 17
                // pass.
                if (_precision < 1 || _precision > 17)
                {
                    // This error does not return. The solve continues, the option is written as
                    // null and the output is still produced alongside the error.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                        $"Write Precision can only be between 1-17.");
                }
                else
                {
                    precision = _precision;
                }
            }

            // Written even when null, which happens for a rejected or missing precision.
            exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.ObjExportOptions.WritePrecision.ToString(),
                precision);

            //*** ExportMeshTextureCoordinates ***
            bool? meshTextureCoordinates = null;
            DA.GetData(_idxInpExportMeshTextureCoordinates, ref meshTextureCoordinates);
            // No default is registered for these four switches. An unwired input gives null, which
            // is recorded as false, so only an explicit true enables the option.
            if (meshTextureCoordinates != null && meshTextureCoordinates == true)
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.ObjExportOptions.ExportMeshTextureCoordinates
                    .ToString(), true);
            }
            else
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.ObjExportOptions.ExportMeshTextureCoordinates
                    .ToString(), false);
            }

            //*** ExportMeshVertexNormals ***
            bool? meshVertexNormals = null;
            DA.GetData(_idxInpExportMeshVertexNormals, ref meshVertexNormals);
            if (meshVertexNormals != null && meshVertexNormals == true)
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.ObjExportOptions.ExportMeshVertexNormals
                    .ToString(), true);
            }
            else
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.ObjExportOptions.ExportMeshVertexNormals
                    .ToString(), false);
            }

            //*** ExportMeshVertexColors ***
            bool? meshVertexColors = null;
            DA.GetData(_idxInpExportMeshVertexColors, ref meshVertexColors);
            if (meshVertexColors != null && meshVertexColors == true)
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.ObjExportOptions.ExportMeshVertexColors
                    .ToString(), true);
            }
            else
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.ObjExportOptions.ExportMeshVertexColors
                    .ToString(), false);
            }

            //*** ExportOpenMeshes ***
            bool? openMeshes = null;
            DA.GetData(_idxInpExportOpenMeshes, ref openMeshes);
            if (openMeshes != null && openMeshes == true)
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.ObjExportOptions.ExportOpenMeshes.ToString(),
                    true);
            }
            else
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.ObjExportOptions.ExportOpenMeshes.ToString(),
                    false);
            }

            //*** ExportRhinoObjectNames ***
            ElviDex.Public.Rhino.Export.ObjExportRhinoObjectNames? objExportRhinoObjectNames = null;
            string inputObjExportRhinoObjectNames = null;
            // This follows the line-ending pattern: null text leaves the enum null, and the null
            // is still written below.
            DA.GetData(_idxInpExportRhinoObjectNames, ref inputObjExportRhinoObjectNames);
            if (inputObjExportRhinoObjectNames != null)
            {
                // Matched case-insensitively against the three enum names. For example,
                // "exportobjectsasobjgroups" selects ExportObjectsAsOBJGroups.
                switch (inputObjExportRhinoObjectNames.ToLower())
                {
                    case "donotexportobjectnames":
                        objExportRhinoObjectNames = ElviDex.Public.Rhino.Export.ObjExportRhinoObjectNames.DoNotExportObjectNames;
                        break;
                    case "exportobjectsasobjgroups":
                        objExportRhinoObjectNames = ElviDex.Public.Rhino.Export.ObjExportRhinoObjectNames.ExportObjectsAsOBJGroups;
                        break;
                    case "exportobjectsasobjobjects":
                        objExportRhinoObjectNames = ElviDex.Public.Rhino.Export.ObjExportRhinoObjectNames.ExportObjectsAsOBJObjects;
                        break;
                    default:
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                            "ExportRhinoObjectNames has to be either DoNotExportObjectNames, ExportObjectsAsOBJGroups, or ExportObjectsAsOBJObjects.");
                        // As with the line ending, an unmatched name stops the solve before the
                        // output is set. The options already recorded above are not emitted.
                        return;
                }
            }
            exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.ObjExportOptions.ExportRhinoObjectNames.ToString(),
                objExportRhinoObjectNames);

            // Reached only when both text inputs matched or were null.
            DA.SetData(_idxOutpOption, exportOptions);
        }

        /// <inheritdoc />
        protected override System.Drawing.Bitmap Icon => DalraDor.Properties.Resources.obj_export_options;

        /// <inheritdoc />
        public override Guid ComponentGuid =>
            new Guid("8dbaead5-0045-4875-afd6-8b3611c3e77d");
    }
}
