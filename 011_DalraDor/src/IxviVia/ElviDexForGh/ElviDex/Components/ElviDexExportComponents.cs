using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;
using Rhino;
using Rhino.DocObjects;
using Grasshopper.Kernel.Parameters;

using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.Rhino.Baking;
using ElviDex.Public.Rhino.Export;
using ElviDex.Public.Grasshopper.Export;
using ElviDex.Public.Export;
using Rhino.UI;
using ElviDex.Public.Rhino.Ui;
using ElviDex.Public.Assets;


namespace DalraDor
{
    /// <summary>
    /// Common implementation of export components.
    /// This component exports geometry, data trees, images or textual data to be used on the ElviDex viewer.
    /// </summary>
    public abstract class ElviDexExportComponentBase : GH_Component
    {
        #region Member variables

        /// <summary>
        /// Stores the index of the input parameter that stores the data that shall be exported.
        /// </summary>
        protected int _idx_inp_data;
        /// <summary>
        /// Stores the index of the input parameter that stores the options used by this export.
        /// </summary>
        protected int _idx_inp_options;
        /// <summary>
        /// Stores the index of the input parameter that stores the name of the exported file.
        /// </summary>
        protected int _idx_inp_name;
        private string fileName;

        private IGhGeometryExporter GhGeometryExporter { get; set; }
        private IGhGeneralExporter GhGeneralExporter { get; set; }
        private IExportUtilities ExportUtilities { get; set; }
        private IGhAccessors GhAccessors { get; set; }
        private IRhCommonObjectBaking RhCommonObjectBaking { get; set; }
        private string DefaultFileDirectory { get; set; }

        /// <summary>
        /// Returns the default description of the input parameter that accepts data to be exported.
        /// </summary>
        protected virtual string DataParamDescription => @"Data (geometry, text, bitmap or document) to be exported.";
        /// <summary>
        /// Returns the default name of the input parameter that accepts data to be exported.
        /// </summary>
        protected virtual string DataParamName => @"Data";
        /// <summary>
        /// Returns the default nickname of the input parameter that accepts data to be exported.
        /// </summary>
        protected virtual string DataParamNickname => @"D";
        /// <summary>
        /// Stores the default nickname of this component
        /// </summary>
        private string DefaultNickname = "";

        /// <summary>
        /// Flags to control which object types can be exported. This field can be modified by derived classes during
        /// <see cref="SolveInstance(IGH_DataAccess)"/>.
        /// </summary>
        protected Rhino.DocObjects.ObjectType allowed_objecty_types = Rhino.DocObjects.ObjectType.AnyObject;

        /// <summary>
        /// File format used when no export options are given.
        /// </summary>
        private static string DefaultFileFormat = "3dm";

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor. Initializes all required parameters.
        /// </summary>
        /// <param name="name">Name of this component.</param>
        /// <param name="nickname">Default nickname of this component.</param>
        /// <param name="description">Description of this component.</param>
        public ElviDexExportComponentBase(string name, string nickname, string description) :
          base(name, nickname, description,
            "ElviDex",
            "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BOutputs")
        {
            DefaultNickname = nickname;

            this.GhGeometryExporter = SdForGhIocContainer.Container.Resolve<IGhGeometryExporter>();
            this.GhGeneralExporter = SdForGhIocContainer.Container.Resolve<IGhGeneralExporter>();
            this.GhAccessors = SdForGhIocContainer.Container.Resolve<IGhAccessors>();
            this.ExportUtilities = SdForGhIocContainer.Container.Resolve<IExportUtilities>();
            this.RhCommonObjectBaking = SdForGhIocContainer.Container.Resolve<IRhCommonObjectBaking>();
        }

        #endregion

        #region Override methods

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            this._idx_inp_data = pManager.AddGenericParameter(DataParamName, DataParamNickname, DataParamDescription, GH_ParamAccess.list);
            this._idx_inp_options = pManager.AddParameter(new ExportOptionsParam(), @"Options", @"O", @"Format and export options for the exported file.", GH_ParamAccess.list);
            pManager[this._idx_inp_options].Optional = true;
            this._idx_inp_name = pManager.AddTextParameter(@"Name", @"N", @"Name of the exported file.", GH_ParamAccess.list);
            pManager[this._idx_inp_name].Optional = true;
        }
        /// <summary>
        /// This function registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Do nothing
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">A wrapper structure used to access input data and store output data.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Show warning if user did not change the nickname
            if (this.NickName == DefaultNickname)
            {
                this.Message = "Change my name!";
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Please change the nickname of this component according to your liking, it will appear in ElviDex's viewer as a button.");
            }
            else
                this.Message = "";

            // Input D (Data)
            GH_Structure<IGH_Goo> data;
            if (DA.GetDataTree(this._idx_inp_data, out data))
            {
                bool foundInvalidObject = false;
                // Make sure data is valid
                foreach (var dataItem in data.AllData(true))
                {
                    if (!dataItem.IsValid)
                    {
                        foundInvalidObject = true;
                        break;
                    }
                }
                if (foundInvalidObject)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some objects are invalid and will be skipped.");
            }

            // Input O (Options)
            GH_Structure<ExportOptionsGoo> options;
            if (DA.GetDataTree(this._idx_inp_options, out options))
            {
                if (options.DataCount > 1)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input O (Options) does not support multiple input items, the first value will be used.");
                else if (options.DataCount == 0)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"No options have been specified, defaulting to format \"{DefaultFileFormat}\"");
            }

            // Input N (Name)
            GH_Structure<GH_String> name;
            if (DA.GetDataTree(this._idx_inp_name, out name))
            {
                if(name.DataCount > 1)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Input N (Name) does not support multiple input items, the first value will be used.");

                var nameInput = name.get_FirstItem(true);
                if (nameInput != null)
                    this.fileName = nameInput.Value;
            }
        }

        /// <summary>
        /// This method bakes all the RhinoCommon objects used after the SolveInstance method has been called.
        /// </summary>
        /// <param name="doc">RhinoDoc to which baking should be done.</param>
        /// <param name="obj_ids">List containing the unique Ids of the objects which have been baked.</param>
        public override void BakeGeometry(RhinoDoc doc, List<Guid> obj_ids)
        {
            ObjectAttributes att = doc.CreateDefaultAttributes();
            BakeGeometry(doc, att, obj_ids);
        }
        /// <summary>
        /// This method bakes all the RhinoCommon objects used after the SolveInstance method has been called.
        /// </summary>
        /// <param name="doc">RhinoDoc to which baking should be done.</param>
        /// <param name="att">Attributes the objects should be baked with.</param>
        /// <param name="obj_ids">List containing the unique Ids of the objects which have been baked.</param>
        public override void BakeGeometry(RhinoDoc doc, ObjectAttributes att, List<Guid> obj_ids)
        {
            IGH_Param param = null;
            foreach (var p in this.Params.Input)
                if(p.Name == DataParamName)
                {
                    param = p;
                    break;
                }
            if (param == null)
                return;

            var warnings = new List<string>();
            SdForGhIocContainer.GhBaking.BakeGeometry(param, doc, att, obj_ids, warnings);
            if(warnings.Count > 0)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, string.Join("\n", warnings.Distinct()));
        }
        /// <summary>
        /// Retrieves the attached export options object or null if none is attached.
        /// </summary>
        private IRhObjectExporterOptions GetFirstExportOptionsObject()
        {
            var options_param = base.Params.Input[this._idx_inp_options];
            if (this.GhAccessors.GetFirstParameterValueOfType<IRhObjectExporterOptions>(options_param, out IRhObjectExporterOptions data))
                return data;
            else
                return null;
        }

        /// <summary>
        /// Appends custom items to the context menu.
        /// </summary>
        /// <param name="menu">Menu the button shall be added to.</param>
        public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalMenuItems(menu);
            GH_DocumentObject.Menu_AppendItem(menu, "Export locally", Menu_RunLocalClicked);
        }
        /// <summary>
        /// Executes when the user clicks on the "Export locally" menu item.
        /// </summary>
        private void Menu_RunLocalClicked(object sender, EventArgs e)
        {
            var options = this.GetFirstExportOptionsObject();
            string fileExtension = options == null ? DefaultFileFormat : options.GetFileExtension();

            var dialog = new Rhino.UI.SaveFileDialog();
            if (this.fileName != null)
                dialog.FileName = this.fileName;
            dialog.Filter = $@"{fileExtension} files (*.{fileExtension})|*.{fileExtension}";
            if (this.DefaultFileDirectory != null)
                dialog.InitialDirectory = this.DefaultFileDirectory;
            if (dialog.ShowSaveDialog())
            {
                //
                // User chose a file
                //
                if (dialog.FileName is null)
                    return;

                this.DefaultFileDirectory = Path.GetDirectoryName(dialog.FileName);

                IEnumerable<IAsset> assetsEnum;
                string errorMsg = null;
                if (options == null || this.ExportUtilities.IsGeometryFileFormat(options.GetExportFormat()))
                {
                    assetsEnum = this.GhGeometryExporter.BakeAndExportGeometry(this, RhinoDoc.ActiveDoc, null, options, null, out errorMsg);
                    this.RhCommonObjectBaking.RemoveAllBlockInstanceDefinitions(RhinoDoc.ActiveDoc);
                }
                else
                {
                    var dataInputParam = base.Params.Input[this._idx_inp_data];
                    assetsEnum = this.GhGeneralExporter.ExportData(dataInputParam, options);
                }

                if (assetsEnum == null)
                {
                    RhinoUiUtils.DisplayError(errorMsg ?? @"The export failed.", @"Local export", SdForGhIocContainer.DocumentEditor);
                    return;
                }

                if (!assetsEnum.Any())
                {
                    RhinoUiUtils.DisplayInfoMessage(errorMsg ?? @"There was nothing to be exported.", @"Local export", SdForGhIocContainer.DocumentEditor);
                    return;
                }

                this.ExportAssets(assetsEnum, dialog.FileName, options);
            }
        }

        private void ExportAssets(IEnumerable<IAsset> assets, string specifiedPath, IExportOptions options)
        {
            int counter = 0;
            foreach (var asset in assets)
            {
                string path = specifiedPath;
                if (counter > 0)
                {
                    var directoryName = Path.GetDirectoryName(path);
                    var filename = Path.GetFileNameWithoutExtension(path);
                    var extension = Path.GetExtension(path);
                    path = $@"{directoryName}//{filename}_{counter}{extension}";
                }
                counter += 1;
                using var outputStream = new FileStream(path, FileMode.Create, FileAccess.Write);
                asset.Stream.Seek(0, SeekOrigin.Begin);
                asset.Stream.CopyTo(outputStream);
                outputStream.Flush();
            }
        }

        #endregion
    }
}
