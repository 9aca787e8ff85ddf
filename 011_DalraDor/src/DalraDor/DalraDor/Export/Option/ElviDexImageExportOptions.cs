/*
 * Builds an image-export options object. Each solution starts from the factory's default options,
 * sets the export format from the Format text, sets a QualityLevel option from the Quality input,
 * then writes the object to the output slot whose index the base class holds. RegisterInputParams
 * saves the input indices, and AddedToDocument and SolveInstance reuse them, so those inputs must
 * be registered before either method runs.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;

namespace DalraDor.Export.Option
{
    public class ElviDexImageExportOptions : ElviDexExportOptionsBase
    {
        /// <summary>
        /// These hold the input positions returned by the parameter manager. SolveInstance and
        /// AddedToDocument reach the inputs only through these indices.
        /// </summary>
        int _idx_inp_format;
        int _idx_inp_qualityLevel;

        public ElviDexImageExportOptions()
          : base("Image Export Options", "ExportImg", "Export a Grasshopper Bitmap to an image file and specify which export options to use.")
        {
        }

        /// <summary>
        /// These are the same five names the switch in SolveInstance accepts. AddedToDocument hands
        /// them to AddValueListOptions for the Format input.
        /// </summary>
        List<string> formatValueListOptions = new List<string>() { "jpg", "png", "tiff", "bmp", "gif" };

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            _idx_inp_format = pManager.AddTextParameter("Format", "F", "Format of the exported image file.", GH_ParamAccess.item, "jpg");
            _idx_inp_qualityLevel = pManager.AddIntegerParameter("Quality Level", "Q", "Quality of exported jpg images (min: 1, max: 100). Only used with the jpg file format.", GH_ParamAccess.item, 100);

            pManager[_idx_inp_format].Optional = true;
            pManager[_idx_inp_qualityLevel].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            base.RegisterOutputParams(pManager);
        }

        public override void AddedToDocument(GH_Document document)
        {
            AddValueListOptions(_idx_inp_format, formatValueListOptions);

            base.AddedToDocument(document);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Create ElviDexRhObjectExporterOptions object with default values.
            ElviDex.Public.Rhino.Export.IRhObjectExporterOptions options = SdForGhIocContainer.RhObjectExporterOptionsFactory.CreateDefaultOptions();

            string format = null;
            // Jpg is kept when no text arrives, or when the text matches none of the cases below.
            ElviDex.Public.Export.ExportFormat exportFormat = ElviDex.Public.Export.ExportFormat.FormatJpg;
            DA.GetData(_idx_inp_format, ref format);
            if (format != null)
            {
                // Lower-casing makes the match case-insensitive, so "PNG" and "Png" both select
                // FormatPng.
                switch (format.ToLower())
                {
                    case "jpg":
                        exportFormat = ElviDex.Public.Export.ExportFormat.FormatJpg;
                        break;
                    case "png":
                        exportFormat = ElviDex.Public.Export.ExportFormat.FormatPng;
                        break;
                    case "tiff":
                        exportFormat = ElviDex.Public.Export.ExportFormat.FormatTiff;
                        break;
                    case "bmp":
                        exportFormat = ElviDex.Public.Export.ExportFormat.FormatBmp;
                        break;
                    case "gif":
                        exportFormat = ElviDex.Public.Export.ExportFormat.FormatGif;
                        break;
                    // An unknown name only adds an error message. Solving goes on with Jpg and
                    // still outputs the options.
                    default:
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Specified format has to be jpg, png, tiff, bmp, or gif.");
                        break;
                }
            }
            options.SetExportFormat(exportFormat);

            int qualityLevel = 100;
            int? qualityLevel_inp = null;
            DA.GetData(_idx_inp_qualityLevel, ref qualityLevel_inp);
            if (qualityLevel_inp != null)
            {
                // The accepted range is 1 to 100 inclusive. A value of 0 or 101 adds an error and
                // returns before SetData, so the output receives nothing in this solution.
                if (qualityLevel_inp > 0 && qualityLevel_inp <= 100)
                    qualityLevel = qualityLevel_inp.Value;
                else
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Image quality has to be between 1 - 100");
                    return;
                }
            }
            // QualityLevel is set for every format, not only jpg. It is 100 when the input gives
            // no value.
            options.SetExportOption("QualityLevel", qualityLevel);

            DA.SetData(_idxOutpOption, options);
        }

        protected override System.Drawing.Bitmap Icon => DalraDor.Properties.Resources.image_export_options;

        public override Guid ComponentGuid => new Guid("84ae3f64-95dc-4bae-8db5-6784a00d988b");
    }
}
