/*
 * Produces OBJ export options. Each solution takes the factory defaults and fixes the format to
 * OBJ. It then reads ten optional inputs in turn and writes one named option per input before
 * setting the output. The line-ending and object-name text inputs are matched case-insensitively
 * against fixed names; a mismatch adds an error and returns before the output is set. An
 * out-of-range precision, by contrast, only reports an error and continues. Boolean inputs that do
 * not hold true become false, and the vertex-colour format is read only when vertex colours are
 * exported.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Rhino.Export;
using System;
using System.Collections.Generic;

namespace DalraDor.Export.Option
{
    public class ElviDexObjExportOptions : ElviDexExportOptionsBase
    {
        /// <summary>
        /// These are the input positions saved at registration. SolveInstance and AddedToDocument
        /// address the inputs only through these indices.
        /// </summary>
        int _idxInpEndOfLine;
        int _idxInpYup;
        int _idxInpWrapLongLines;
        int _idxInpWritePrecision;
        int _idxInpExportMeshTextureCoordinates;
        int _idxInpExportMeshVertexNormals;
        int _idxInpExportMeshVertexColors;
        int _idxInpVertexColorFormat0to1;
        int _idxInpExportOpenMeshes;
        int _idxInpExportRhinoObjectNames;

        public ElviDexObjExportOptions()
            : base("Obj Export Options", "ExportObj", "Export to an obj file and configure which export options to use.")
        {
        }

        /// <summary>
        /// Both lists are built when the component is constructed, from the two enum types.
        /// AddedToDocument passes them to AddValueListOptions for the End Of Line and object-name
        /// text inputs.
        /// </summary>
        List<string> eolValueListOptions = ConvertEnumToList<ObjEndOfLine>();
        List<string> exportRhinoObjectNamesOption = ConvertEnumToList<ObjExportRhinoObjectNames>();

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            _idxInpEndOfLine = pManager.AddTextParameter("End Of Line", "EoL", "Character encoding of line endings.", GH_ParamAccess.item, ObjEndOfLine.CRLF.ToString());
            _idxInpYup = pManager.AddBooleanParameter("YUp", "YUp", "Map Rhino Z to OBJ Y", GH_ParamAccess.item, true);
            _idxInpWrapLongLines = pManager.AddBooleanParameter("Wrap Long Lines", "W", "Wrap Long Lines", GH_ParamAccess.item, false);
            // The default of 17 is the top of the range that SolveInstance accepts.
            _idxInpWritePrecision = pManager.AddIntegerParameter("Write Precision", "P", "Number of significant digits.", GH_ParamAccess.item, 17);
            // This and the following boolean inputs get no default value. When nothing is
            // supplied, SolveInstance sees no true and writes false for that option.
            _idxInpExportMeshTextureCoordinates = pManager.AddBooleanParameter("Texture Coordinates", "T", "Export mesh texture coordinates.", GH_ParamAccess.item);
            _idxInpExportMeshVertexNormals = pManager.AddBooleanParameter("Vertex Normals", "N", "Export mesh vertex normals.", GH_ParamAccess.item);
            _idxInpExportMeshVertexColors = pManager.AddBooleanParameter("Mesh Colors", "C", "Export mesh vertex colors.", GH_ParamAccess.item);
            _idxInpVertexColorFormat0to1 = pManager.AddBooleanParameter("Unit Vertex Colors", "U", "By default, vertex colors are stored in the 0-255 space. When True, colors will be stored in the 0-1 space. Available from Rhino 8.", GH_ParamAccess.item);
            _idxInpExportOpenMeshes = pManager.AddBooleanParameter("Open Meshes", "O", "Export open meshes.", GH_ParamAccess.item);
            // The default is the enum name as text, which lower-cases to the first case accepted
            // in SolveInstance.
            _idxInpExportRhinoObjectNames = pManager.AddTextParameter("Export Rhino Object names ", "E", "Use Rhino object names to define groups in the OBJ file.", GH_ParamAccess.item, ObjExportRhinoObjectNames.DoNotExportObjectNames.ToString());

            pManager[_idxInpEndOfLine].Optional = true;
            pManager[_idxInpYup].Optional = true;
            pManager[_idxInpWrapLongLines].Optional = true;
            pManager[_idxInpWritePrecision].Optional = true;
            pManager[_idxInpExportMeshTextureCoordinates].Optional = true;
            pManager[_idxInpExportMeshVertexNormals].Optional = true;
            pManager[_idxInpExportMeshVertexColors].Optional = true;
            pManager[_idxInpVertexColorFormat0to1].Optional = true;
            pManager[_idxInpExportOpenMeshes].Optional = true;
            pManager[_idxInpExportRhinoObjectNames].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            base.RegisterOutputParams(pManager);
        }

        public override void AddedToDocument(GH_Document document)
        {
            AddValueListOptions(_idxInpEndOfLine, eolValueListOptions);
            AddValueListOptions(_idxInpExportRhinoObjectNames, exportRhinoObjectNamesOption);

            base.AddedToDocument(document);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Create ElviDexRhObjectExporterOptions object with default values.
            var options = SdForGhIocContainer.RhObjectExporterOptionsFactory.CreateDefaultOptions();
            // The format is fixed here, so this component yields only OBJ options.
            options.SetExportFormat(ElviDex.Public.Export.ExportFormat.FormatObj);

            // This stays null when the input gives no text, and the null is still written as the
            // EndOfLine option.
            ObjEndOfLine? endOfLine = null;
            string endOfLine_inp = null;
            DA.GetData(_idxInpEndOfLine, ref endOfLine_inp);
            if (endOfLine_inp != null)
            {
                // The match is case-insensitive: "crlf", "CRLF" and "CrLf" all pick CRLF.
                switch (endOfLine_inp.ToLower())
                {
                    case "crlf":
                        endOfLine = ObjEndOfLine.CRLF;
                        break;
                    case "cr":
                        endOfLine = ObjEndOfLine.CR;
                        break;
                    case "lf":
                        endOfLine = ObjEndOfLine.LF;
                        break;
                    // Any other text stops solving before SetData. The options already set are
                    // dropped, and the output gets nothing.
                    default:
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Export format has to be either CRLF or LF or CR");
                        return;
                }
            }
            options.SetExportOption(ObjExportOptionNames.EndOfLine, endOfLine);

            bool? yup = null;
            DA.GetData(_idxInpYup, ref yup);
            // Comparing the nullable to true maps both null and false to false, so YUp is on only
            // when the input actually holds true.
            if (yup == true)
                options.SetExportOption(ObjExportOptionNames.YUp, true);
            else
                options.SetExportOption(ObjExportOptionNames.YUp, false);

            bool? wrapLongLines = null;
            DA.GetData(_idxInpWrapLongLines, ref wrapLongLines);
            if (wrapLongLines == true)
                options.SetExportOption(ObjExportOptionNames.WrapLongLines, true);
            else
                options.SetExportOption(ObjExportOptionNames.WrapLongLines, false);

            int? writePrecision = null;
            int? writePrecision_inp = null;
            DA.GetData(_idxInpWritePrecision, ref writePrecision_inp);
            if(writePrecision_inp != null)
            {
                // A value outside 1 to 17, for example 0 or 18, reports an error but does not
                // return. WritePrecision is then written as null, and the options still reach the
                // output.
                if(writePrecision_inp < 1 || writePrecision_inp > 17)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Write Precision can only be between 1-17.");
                }
                else
                {
                    writePrecision = writePrecision_inp.Value;
                }
            }
            // This receives null when the input is absent or out of range; otherwise it receives
            // the checked value.
            options.SetExportOption(ObjExportOptionNames.WritePrecision, writePrecision);

            bool? exportMeshTextureCoordinates = null;
            DA.GetData(_idxInpExportMeshTextureCoordinates, ref exportMeshTextureCoordinates);
            // A missing value counts as false here, and the same pattern repeats for the other
            // mesh flags below.
            if (exportMeshTextureCoordinates != null && exportMeshTextureCoordinates.Value == true)
                options.SetExportOption(ObjExportOptionNames.ExportMeshTextureCoordinates, true);
            else
                options.SetExportOption(ObjExportOptionNames.ExportMeshTextureCoordinates, false);

            bool? exportMeshVertexNormals = null;
            DA.GetData(_idxInpExportMeshVertexNormals, ref exportMeshVertexNormals);
            if (exportMeshVertexNormals != null && exportMeshVertexNormals.Value == true)
                options.SetExportOption(ObjExportOptionNames.ExportMeshVertexNormals, true);
            else
                options.SetExportOption(ObjExportOptionNames.ExportMeshVertexNormals, false);

            bool? exportMeshVertexColors = null;
            DA.GetData(_idxInpExportMeshVertexColors, ref exportMeshVertexColors);
            if (exportMeshVertexColors != null && exportMeshVertexColors.Value == true)
                options.SetExportOption(ObjExportOptionNames.ExportMeshVertexColors, true);
            else
                options.SetExportOption(ObjExportOptionNames.ExportMeshVertexColors, false);

            // how vertex color information from Rhino mesh vertices are stored in obj file
            if (exportMeshVertexColors != null && exportMeshVertexColors.Value == true)
            {
                // The Unit Vertex Colors input is read only here, when vertex colours are
                // exported. Otherwise VertexColorFormat is never set by this code and stays as
                // CreateDefaultOptions left it.
                bool? vertexColorFormat_inp = null;
                DA.GetData(_idxInpVertexColorFormat0to1, ref vertexColorFormat_inp);
                // True stores colours in unit space; false or no value keeps Rhino space.
                if (vertexColorFormat_inp != null && vertexColorFormat_inp.Value == true)
                    options.SetExportOption(ObjExportOptionNames.VertexColorFormat, ObjExportMeshVertexColorFormat0to1.VertexColorInUnitSpace);
                else
                    options.SetExportOption(ObjExportOptionNames.VertexColorFormat, ObjExportMeshVertexColorFormat0to1.VertexColorInRhinoSpace);
            }

            bool? exportOpenMeshes = null;
            DA.GetData(_idxInpExportOpenMeshes, ref exportOpenMeshes);
            if (exportOpenMeshes != null && exportOpenMeshes.Value == true)
                options.SetExportOption(ObjExportOptionNames.ExportOpenMeshes, true);
            else
                options.SetExportOption(ObjExportOptionNames.ExportOpenMeshes, false);

            // As with EndOfLine, this stays null when no text arrives and is written as null.
            ObjExportRhinoObjectNames? exportRhinoObjectNames = null;
            string exportRhinoObjectNames_inp = null;
            DA.GetData(_idxInpExportRhinoObjectNames, ref exportRhinoObjectNames_inp);
            if (exportRhinoObjectNames_inp != null)
            {
                // The case labels are the enum names in lower case, so the enum-name default from
                // RegisterInputParams matches the first case.
                switch (exportRhinoObjectNames_inp.ToLower())
                {
                    case "donotexportobjectnames":
                        exportRhinoObjectNames = ObjExportRhinoObjectNames.DoNotExportObjectNames;
                        break;
                    case "exportobjectsasobjgroups":
                        exportRhinoObjectNames = ObjExportRhinoObjectNames.ExportObjectsAsOBJGroups;
                        break;
                    case "exportobjectsasobjobjects":
                        exportRhinoObjectNames = ObjExportRhinoObjectNames.ExportObjectsAsOBJObjects;
                        break;
                    // As with an invalid line ending, unknown text returns before SetData.
                    default:
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "ExportRhinoObjectNames has to be either DoNotExportObjectNames, ExportObjectsAsOBJGroups, or ExportObjectsAsOBJObjects.");
                        return;
                }
            }
            options.SetExportOption(ObjExportOptionNames.ExportRhinoObjectNames, exportRhinoObjectNames);

            // This line is reached only when neither text input failed to match.
            DA.SetData(_idxOutpOption, options);
        }

        protected override System.Drawing.Bitmap Icon => DalraDor.Properties.Resources.obj_export_options;

        public override Guid ComponentGuid => new Guid("ADAAC4C7-1A24-4F43-8D97-B422F5798D69");
    }
}
