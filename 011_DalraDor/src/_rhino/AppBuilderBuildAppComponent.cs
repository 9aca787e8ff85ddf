/*
 * Collects the containers wired into this component, keeps only the valid ones and stores them in
 * an app model held by the component rather than sent to an output. BeforeSolveInstance clears
 * that model, so export reflects only the latest solution. The "Export json" context menu item and
 * the JSON-output members (GetJsonData, GetOutputName) read the stored model. Exporting asks for a
 * file location through a save dialog and writes indented JSON there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.UI;
using ElviDex.Public.Model;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;

namespace DalraDor.Components.AppBuilder
{
    public class AppBuilderBuildAppComponent : AppBuilderBaseComponent, ISdJsonOutput
    {
        public AppBuilderBuildAppComponent() : base("Build App", "BuildApp", "Build a custom web application from a list of containers.") { }

        public override Guid ComponentGuid => new Guid("9BF022E6-1E7A-47A5-B1EF-E59ECBC0DD2F");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        /// <summary>
        /// Remembered between exports so that the next save dialog opens in the folder last written
        /// to; null until the first successful save.
        /// </summary>
        private string DefaultFileDirectory { get; set; }
        /// <summary>
        /// Built by SolveInstance and read by GetJsonData; null before a solve completes.
        /// </summary>
        private AppBuilderApp App { get; set; }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new AppBuilderContainerParam(), "Containers", "C", "A list of containers for the web app layout.", GH_ParamAccess.tree);

            // containers are optional
            pManager[0].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }

        protected override void BeforeSolveInstance()
        {
            // Clearing first means a solve that stops early leaves no stale app behind, and
            // GetJsonData then returns false.
            App = null;
            base.BeforeSolveInstance();
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // check containers
            var containers = new List<AppBuilderContainer>();
            GH_Structure<AppBuilderContainerGoo> ghContainers;
            // The tree is flattened so that branch structure has no effect; all containers end up
            // in one flat list in traversal order.
            if (DA.GetDataTree(0, out ghContainers))
            {
                containers = ghContainers.AllData(true)
                    .Select(goo =>
                    {
                        // check for invalid goos or wrong type - they'll be null and get filter out below
                        if (goo.IsValid && goo is AppBuilderContainerGoo appBuilderContainerGoo)
                            return appBuilderContainerGoo.Value;
                        // Null entries are dropped by the Where below, so invalid items are
                        // skipped without stopping the solve.
                        return null;
                    })
                    .Where(c => c != null)
                    .ToList();

                // Compares the filtered count with the input structure's count; for example, three
                // inputs with one invalid leave two containers and raise this warning.
                if (containers.Count != ghContainers.Count())
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Some containers are invalid and will be skipped.");
            }

            // check that there's at least a container
            if (containers.Count == 0)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"The app is empty, no containers are defined.");

            // create app
            App = new AppBuilderApp()
            {
                Containers = containers
            };
        }

        public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalMenuItems(menu);
            Menu_AppendItem(menu, "Export json", Menu_RunLocalClicked);
        }

        private void Menu_RunLocalClicked(object sender, EventArgs e)
        {
            // Nothing is exported when no app exists yet.
            if (!GetJsonData(out JObject jsonObj, out string name, out string format))
                return;
           
            // Set up an save dialog
            string ext = string.IsNullOrEmpty(format) ? "json" : format;
            // The fallback keeps the dialog prefilled even if name is empty, although GetJsonData
            // always supplies "AppBuilder".
            string defaultFileName = string.IsNullOrEmpty(name) ? "AppBuilder" : name;
            Rhino.UI.SaveFileDialog dialog = new Rhino.UI.SaveFileDialog();
            dialog.FileName = defaultFileName;
            // With the default extension this gives "json files (*.json)|*.json".
            dialog.Filter = $"{ext} files (*.{ext})|*.{ext}";

            // If a default directory is defined, set this directory as default directory
            if (DefaultFileDirectory != null) dialog.InitialDirectory = DefaultFileDirectory;

            // Open the dialog
            if (dialog.ShowSaveDialog() && dialog.FileName != null)
            {
                // Stored only after the user confirms, so cancelling keeps the previous folder.
                DefaultFileDirectory = Path.GetDirectoryName(dialog.FileName);
                File.WriteAllText(dialog.FileName, JsonConvert.SerializeObject(jsonObj, Formatting.Indented));
            }
        }

        public bool GetJsonData(out JObject jsonData, out string name, out string format)
        {
            // The JSON is produced on every call from the current app, so it follows the latest
            // solution.
            jsonData = App?.ToJObject();
            name = "AppBuilder";
            format = "json";
            return App != null;
        }

        public string GetOutputName()
        {
            return "AppBuilder";
        }
    }
}
