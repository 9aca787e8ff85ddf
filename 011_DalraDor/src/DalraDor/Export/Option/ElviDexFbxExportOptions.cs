/*
 * Produces FBX export options from three optional inputs: two booleans, for axis mapping and for
 * vertex normals, and a text naming the file format. SolveInstance writes both booleans every
 * time. It then maps the format text case-insensitively onto one of four enum values; unrecognized
 * text raises an error and ends the solve before the output is set. When the component is placed
 * in a document, AddedToDocument attaches the enum's names to the format input as value-list
 * choices.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;

namespace DalraDor.Export.Option
{
    public class ElviDexFbxExportOptions : ElviDexExportOptionsBase
    {
        private int _idxInpYup;
        private int _idxInpNormals;
        private int _idxInpExportFileAs;
        
        /// <summary>
        /// Possible Value List Options for the 'FbxExportFileAs' Option.
        /// </summary>
        private List<string> valueListOptions =
            ConvertEnumToList<ElviDex.Public.Rhino.Export.FbxExportFileAs>();

        /// <inheritdoc />
        public ElviDexFbxExportOptions()
            : base("Fbx Export Options", "ExportFbx",
                "Export to a Fbx file and configure which export options to use. Vertex normals are only compatible with Rhino 7")
        {
        }

        /// <inheritdoc />
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Both booleans default to true, so an unwired component exports with Y up and with
            // vertex normals.
            _idxInpYup = pManager.AddBooleanParameter("YUp", "YUp", "Map Rhino Z to FBX Y",
                GH_ParamAccess.item, true);
            _idxInpNormals = pManager.AddBooleanParameter("Normals", "N", "Export Vertex Normals (Rhino 7 only)",
                GH_ParamAccess.item, true);
            // The default text matches the first switch case, so an untouched input selects
            // Version7Binary.
            _idxInpExportFileAs = pManager.AddTextParameter(
                "File Format", "F", "Export file format", GH_ParamAccess.item,
                "Version7Binary");
            
            pManager[_idxInpYup].Optional = true;
            pManager[_idxInpNormals].Optional = true;
            pManager[_idxInpExportFileAs].Optional = true;
        }

        /// <inheritdoc />
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            base.RegisterOutputParams(pManager);
        }

        /// <inheritdoc />
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            ElviDex.Public.Rhino.Export.IRhObjectExporterOptions exportOptions =
                SdForGhIocContainer.RhObjectExporterOptionsFactory.CreateDefaultOptions();
            exportOptions.SetExportFormat(ElviDex.Public.Export.ExportFormat.FormatFbx);

            // *** Yup ***
            bool? yUp = null;
            DA.GetData(_idxInpYup, ref yUp);
            // Null and false both lead to false. Only an explicit true, or the default true, sets
            // the option.
            if (yUp == true)
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.FbxExportOptions.YUp.ToString(),
                    true);
            }
            else
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.FbxExportOptions.YUp.ToString(),
                    false);
            }

            // *** ExportVertexNormals ***
            bool? normals = null;
            DA.GetData(_idxInpNormals, ref normals);
            if (normals == true)
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.FbxExportOptions.ExportVertexNormals.ToString(),
                    true);
            }
            else
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.FbxExportOptions.ExportVertexNormals.ToString(),
                    false);
            }

            //*** ExportFileAs ***
            ElviDex.Public.Rhino.Export.FbxExportFileAs? exportFileAs = null;
            // This is null only when no text reaches the input. In that case the nullable enum
            // stays null and is written as null below.
            string exportFileAsFromInput = null;
            DA.GetData(_idxInpExportFileAs, ref exportFileAsFromInput);
            if (exportFileAsFromInput != null)
            {
                // Lower-casing makes the match case-insensitive: "Version6ASCII" and
                // "version6ascii" both select Version6Ascii. Surrounding spaces are not trimmed,
                // so " Version7Binary" falls to the default branch.
                switch (exportFileAsFromInput.ToLower())
                {
                    case "version7binary":
                        exportFileAs = ElviDex.Public.Rhino.Export.FbxExportFileAs.Version7Binary;
                        break;
                    case "version7ascii":
                        exportFileAs = ElviDex.Public.Rhino.Export.FbxExportFileAs.Version7Ascii;
                        break;
                    case "version6binary":
                        exportFileAs = ElviDex.Public.Rhino.Export.FbxExportFileAs.Version6Binary;
                        break;
                    case "version6ascii":
                        exportFileAs = ElviDex.Public.Rhino.Export.FbxExportFileAs.Version6Ascii;
                        break;
                    default:
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                            "Export format not recognized");
                        // Returning here skips SetData, so this solve emits no options object at
                        // all rather than one with a guessed format.
                        return;
                }
            }

            // Stored even when exportFileAs is null.
            exportOptions.SetExportOption(ElviDex.Public.Rhino.Export.FbxExportOptions.ExportFileAs.ToString(),
                exportFileAs);

            DA.SetData(_idxOutpOption, exportOptions);
        }

        public override void AddedToDocument(GH_Document document)
        {
            // Uses the index set in RegisterInputParams. Grasshopper calls that method while the
            // component is constructed, so the index is already valid when the component is added
            // to a document.
            this.AddValueListOptions(_idxInpExportFileAs, valueListOptions);
            base.AddedToDocument(document);
        }

        /// <inheritdoc />
        protected override System.Drawing.Bitmap Icon => DalraDor.Properties.Resources._fbx_export_options;

        /// <inheritdoc />
        public override Guid ComponentGuid =>
            new Guid("CBC85B65-1E2F-47FE-A72F-0DB8570303AA");
    }
}
