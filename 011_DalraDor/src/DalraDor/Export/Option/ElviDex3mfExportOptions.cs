/*
 * Builds a 3mf export-options object for a Grasshopper component. RegisterInputParams adds six
 * optional text inputs and one optional boolean, and stores each returned index in a field;
 * SolveInstance then reads the inputs through those indices. Each text value that arrives is
 * written as a named option, keyed by the name of the matching enum member. Texts that are absent
 * leave the factory defaults in place. The boolean is written on every solve, and the finished
 * options object goes to the inherited output index.
 */
using System;
using Grasshopper.Kernel;

namespace DalraDor.Export.Option
{
    public class ElviDex3mfExportOptions : ElviDexExportOptionsBase
    {
        /// <summary>
        /// These hold the input indices returned by the parameter manager. RegisterInputParams
        /// fills them and SolveInstance reads through them, so each field must be assigned from the
        /// same call that adds its input.
        /// </summary>
        private int _idxInpTitle;
        private int _idxInpDesigner;
        private int _idxInpDescription;
        private int _idxInpCopyright;
        private int _idxInpLicenseTerms;
        private int _idxInpRating;
        private int _idxInpM;

        /// <inheritdoc />
        public ElviDex3mfExportOptions()
            : base("3mf Export Options", "Export3mf", "Export to a 3mf file and configure which export options to use.")
        {
        }

        /// <inheritdoc />
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Registration order fixes each input's position on the component. The returned index
            // is stored, so SolveInstance never relies on a hard-coded position.
            _idxInpTitle = pManager.AddTextParameter("Title", "T", "Title", GH_ParamAccess.item);
            _idxInpDesigner = pManager.AddTextParameter("Designer", "Dg", "Designer", GH_ParamAccess.item);
            _idxInpDescription =
                pManager.AddTextParameter("Description", "Ds", "Description", GH_ParamAccess.item);
            _idxInpCopyright = pManager.AddTextParameter("Copyright", "C", "Copyright", GH_ParamAccess.item);
            _idxInpLicenseTerms =
                pManager.AddTextParameter("LicenseTerms", "L", "License Terms", GH_ParamAccess.item);
            _idxInpRating = pManager.AddTextParameter("Rating", "R", "Rating", GH_ParamAccess.item);
            _idxInpM = pManager.AddBooleanParameter("MoveOutputToPositiveXYZOctant", "M",
                "Move Output To Positive XYZ Octant", GH_ParamAccess.item, true);
            
            // Every input is optional, so the component can solve with none connected. A missing
            // text then stays null and its option is skipped.
            pManager[_idxInpTitle].Optional = true;
            pManager[_idxInpDesigner].Optional = true;
            pManager[_idxInpDescription].Optional = true;
            pManager[_idxInpCopyright].Optional = true;
            pManager[_idxInpLicenseTerms].Optional = true;
            pManager[_idxInpRating].Optional = true;
            pManager[_idxInpM].Optional = true;
        }

        /// <inheritdoc />
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // No outputs are added here; the output comes from the base implementation.
            base.RegisterOutputParams(pManager);
        }

        /// <inheritdoc />
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Starts from the factory's default options and sets the format to 3mf before any
            // individual option is added.
            ElviDex.Public.Rhino.Export.IRhObjectExporterOptions exportOptions =
                SdForGhIocContainer.RhObjectExporterOptionsFactory.CreateDefaultOptions();
            exportOptions.SetExportFormat(ElviDex.Public.Export.ExportFormat.Format3mf);

            string _title = null;
            DA.GetData(_idxInpTitle, ref _title);
            if (_title != null)
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export._3mfExportOptions.Title.ToString(), _title);
            }

            string _designer = null;
            DA.GetData(_idxInpDesigner, ref _designer);
            if (_designer != null)
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export._3mfExportOptions.Designer.ToString(),
                    _designer);
            }

            string _description = null;
            DA.GetData(_idxInpDescription, ref _description);
            if (_description != null)
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export._3mfExportOptions.Description.ToString(),
                    _description);
            }

            string _copyright = null;
            DA.GetData(_idxInpCopyright, ref _copyright);
            if (_copyright != null)
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export._3mfExportOptions.Copyright.ToString(),
                    _copyright);
            }

            string _licenseTerms = null;
            DA.GetData(_idxInpLicenseTerms, ref _licenseTerms);
            if (_licenseTerms != null)
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export._3mfExportOptions.LicenseTerms.ToString(),
                    _licenseTerms);
            }

            string _rating = null;
            DA.GetData(_idxInpRating, ref _rating);
            if (_rating != null)
            {
                exportOptions.SetExportOption(ElviDex.Public.Rhino.Export._3mfExportOptions.Rating.ToString(),
                    _rating);
            }

            bool? _move = null;
            DA.GetData(_idxInpM, ref _move);
            // Unlike the text inputs, this flag is written in both branches. Null and false are
            // both stored as false, and an unwired input supplies the registered default of true.
            if (_move == true)
            {
                exportOptions.SetExportOption(
                    ElviDex.Public.Rhino.Export._3mfExportOptions.MoveOutputToPositiveXYZOctant.ToString(),
                    true);
            }
            else
            {
                exportOptions.SetExportOption(
                    ElviDex.Public.Rhino.Export._3mfExportOptions.MoveOutputToPositiveXYZOctant.ToString(),
                    false);
            }

            // The output index is inherited rather than declared in this class.
            DA.SetData(_idxOutpOption, exportOptions);
        }

        /// <inheritdoc />
        protected override System.Drawing.Bitmap Icon => DalraDor.Properties.Resources._3mf_export_options;

        /// <inheritdoc />
        public override Guid ComponentGuid =>
            new Guid("DC3C3D92-51E0-4230-BC95-CA44ED5779FF");
    }
}
