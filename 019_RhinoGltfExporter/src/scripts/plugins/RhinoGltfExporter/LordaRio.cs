using Rhino;
using Rhino.DocObjects;
using Rhino.Commands;
using Rhino.Input.Custom;
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino.UI;
using Glib = LordaRio.Properties.Resources;
using System;
using System.IO.Compression;
using ElviDex.Public.Assets;
using System.Drawing;
using System.IO;
using ElviDex.Public.Rhino.Ui;
using ElviDex.Public.Rhino.Assets;

namespace LordaRio
{
    /// <summary>
    /// LordaRio plug-in for Rhino.
    /// </summary>
    public class LordaRioPlugIn : Rhino.PlugIns.FileExportPlugIn
    {
        #region Variables
        /// <summary>
        /// List of all container assemblies this plugin uses
        /// </summary>
        List<string> AssemblyNames = new List<string>
        {
            "SdCommonInterfaces",
            "SdCommonLib",
            "SdOsInterfaces",
            "SdPublicInterfaces",
            "SdPublicLib",
            "SdRhCommonInterfaces",
            "IxvoNia",
            "SdGhPublicInterfaces",
            "SdGhPublicLib",
        };

        /// <summary>
        /// The ioc conatiner instance of this plugin assembly
        /// </summary>
        ElviDex.Common.Container.IIocContainer Container_;
        #endregion

        /// <summary>
        /// Public constructor
        /// </summary>
        public LordaRioPlugIn()
        {
            Instance = this;
            ExportOptions = new ElviDexGltfExportOptions();
        }

        /// <summary>
        /// Gets the only instance of the LordaRioPlugIn plug-in.
        /// </summary>
        public static LordaRioPlugIn Instance
        {
            get; private set;
        }

        /// <summary>
        /// If required, initializes the local ioc container, and returns whether the container instance is ready
        /// </summary>
        /// <returns></returns>
        public bool Init()
        {
            if (Container_ != null)
                return true;
            //No existing container was found, so try to initialize the Rhino plugin components

            //Find own assembly
            System.Reflection.Assembly thisAssembly = typeof(LordaRioPlugIn).Assembly;

            // initialize Castled Container
            try
            {
                Container_ = ElviDex.Common.Container.Initializer.InitializeContainer(thisAssembly, AssemblyNames);
                return true;
            }
            catch (Exception x)
            {
                RhinoUiUtils.DisplayError(x, "An exception happened when loading the " + thisAssembly.GetName().Name + " plugin: ");
                return false;
            }
        }

        /// <summary>
        /// Container, initializes container if needed
        /// </summary>
        public ElviDex.Common.Container.IIocContainer Container
        {
            get
            {
                Init();
                return Container_;
            }
        }

        /// <summary>
        /// Stores the chosen export options
        /// </summary>
        public ElviDexGltfExportOptions ExportOptions
        {
            get;
            private set;
        }

        /// <summary>
        /// File type index for glTF binary
        /// </summary>
        private int FileTypeIndexGltf
        {
            get; set;
        }

        /// <summary>
        /// Adds file type support to Rhino's Save As function
        /// </summary>
        /// <param name="options">Export options</param>
        /// <returns>File type list</returns>
        protected override Rhino.PlugIns.FileTypeList AddFileTypes(Rhino.FileIO.FileWriteOptions options)
        {
            var rc = new Rhino.PlugIns.FileTypeList();
            this.FileTypeIndexGltf = rc.AddFileType("glTF 1.0/2.0 binary (ElviDex)", "glb");
            return rc;
        }

        /// <summary>
        /// Writes the file
        /// </summary>
        /// <param name="filename">File name to be written</param>
        /// <param name="index">index of the selected file type</param>
        /// <param name="doc">Rhino document</param>
        /// <param name="options">Export options</param>
        /// <returns>Export result</returns>
        protected override Rhino.PlugIns.WriteFileResult WriteFile(string filename, int index, Rhino.RhinoDoc doc, Rhino.FileIO.FileWriteOptions options)
        {
            ExportOptions.AskUser();

            // Find all objects
            ObjectEnumeratorSettings settings = new ObjectEnumeratorSettings();
            settings.NormalObjects = true;
            if (options.WriteSelectedObjectsOnly)
                settings.SelectedObjectsFilter = true;
            if (ExportOptions.UseGltfv2 || !ExportOptions.UseGltfv1Extension)
                settings.ObjectTypeFilter = ObjectType.Mesh | ObjectType.Surface | ObjectType.Brep | ObjectType.Curve | ObjectType.Point | ObjectType.InstanceReference;
            else
                settings.ObjectTypeFilter = ObjectType.Mesh | ObjectType.Surface | ObjectType.Brep | ObjectType.Curve | ObjectType.Point | ObjectType.PointSet | ObjectType.InstanceReference;

            List<RhinoObject> rhinoObjects = new List<RhinoObject>(doc.Objects.FindByFilter(settings));

            // Collect settings
            var rc = Rhino.Commands.Result.Nothing;
            try
            {
                rc = LordaRioUtils.ExportObjects(rhinoObjects, filename, ExportOptions);
            }
            catch (Exception ex)
            {
                Rhino.RhinoApp.WriteLine(ex.Message);
            }

            if (rc == Rhino.Commands.Result.Cancel)
                return Rhino.PlugIns.WriteFileResult.Cancel;
            else if (rc == Rhino.Commands.Result.Success)
                return Rhino.PlugIns.WriteFileResult.Success;
            else
                return Rhino.PlugIns.WriteFileResult.Failure;
        }
    }
}
