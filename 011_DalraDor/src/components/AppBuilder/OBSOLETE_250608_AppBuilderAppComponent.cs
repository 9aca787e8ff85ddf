/*
 * Assembles an App Builder app model from trees of containers and parameter definitions. It offers
 * that model as indented JSON through a context menu entry rather than through an output
 * parameter. BeforeSolveInstance clears the cached App, SolveInstance rebuilds it, and GetJsonData
 * and the menu handler read the cached value afterwards. An export therefore reflects the latest
 * solution. If no App has been built, GetJsonData returns false and the export returns without
 * showing a dialog.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.UI;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Model;
using DalraDor.Goos.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// Web Application Layout component
  /// </summary>
  [Obsolete("This component is obsolete. Please use the latest \"App\" component instead.")]
  public class OBSOLETE_250608_AppBuilderAppComponent : AppBuilderBaseComponent, ISdJsonOutput
  {
    /// <summary>
    /// Creates an instance of the component.
    /// </summary>
    public OBSOLETE_250608_AppBuilderAppComponent() : base("App", "App", "Create an App Builder application from a list of containers.") { }

    /// <summary>
    /// Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override System.Guid ComponentGuid => new System.Guid("C48DBC39-8A05-450F-86CD-6CF53F19B867");

    public override GH_Exposure Exposure => GH_Exposure.hidden;

    /// <summary>
    /// Holds the folder of the last saved export, so that the next save dialog on this instance
    /// opens there.
    /// </summary>
    private string DefaultFileDirectory { get; set; }

    /// <summary>
    /// Constructed web application data holder
    /// </summary>
    private Models.AppBuilder.AppBuilderApp App { get; set; } = null;

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      // Both trees are optional, so the solve still runs with nothing connected and yields an app
      // with an empty container list.
      pManager.AddParameter(new AppBuilderContainerParam(), "Containers", "C", "A list of containers for the web app layout.", GH_ParamAccess.tree);
      pManager[0].Optional = true;
      pManager.AddParameter(new AppBuilderParameterDefinitionParam(), "Parameters", "P", "A list of dynamic parameter definitions that can be referenced.", GH_ParamAccess.tree);
      pManager[1].Optional = true;
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
    }

    protected override void BeforeSolveInstance()
    {
      // Clearing App before every solve means an export never picks up the app from an earlier
      // solution.
      App = null;
      base.BeforeSolveInstance();
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Containers are optional, can be empty list.
      List<Models.AppBuilder.AppBuilderContainer> containers = new List<Models.AppBuilder.AppBuilderContainer>();
      if (DA.GetDataTree(0, out GH_Structure<AppBuilderContainerGoo> containerTree))
      {
        // AllData(true) flattens every branch in order and skips nulls. Invalid goos map to null
        // and are dropped, and any shortfall against the tree count raises a single remark.
        containers = containerTree.AllData(true).Select(goo => goo.IsValid && goo is AppBuilderContainerGoo containerGoo ? containerGoo.Value : null).Where(c => c != null).ToList();

        if (containers.Count != containerTree.Count())
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Some containers are invalid and will be skipped.");
      }
      if (containers.Count == 0)
        AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "The app is empty, no containers are defined.");

      // Parameters are optional, can be empty list
      List<Models.AppBuilder.AppBuilderParameterDefinition> parameters = new List<Models.AppBuilder.AppBuilderParameterDefinition>();
      if (DA.GetDataTree(1, out GH_Structure<AppBuilderParameterDefinitionGoo> paramTree))
      {
        // This uses the same filtering as the containers, applied to the parameter tree.
        parameters = paramTree.AllData(true).Select(goo => goo.IsValid && goo is AppBuilderParameterDefinitionGoo containerGoo ? containerGoo.Value : null).Where(c => c != null).ToList();

        if (parameters.Count != paramTree.Count())
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Some parameters are invalid and will be skipped.");
      }

      // An empty parameter list is stored as null, while the container list is kept even when it
      // is empty.
      App = new Models.AppBuilder.AppBuilderApp
      {
        Containers = containers,
        Parameters = parameters.Count > 0 ? parameters : null,
      };
    }

    public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
    {
      base.AppendAdditionalMenuItems(menu);

      // The export is reachable only through this menu item, because the component registers no
      // outputs.
      Menu_AppendItem(menu, "Export json", Menu_RunLocalClicked);
    }

    private void Menu_RunLocalClicked(object sender, EventArgs e)
    {
      // Get json data to export
      if (!GetJsonData(out JObject jsonData, out string name, out string format))
      {
        return;
      }
      // These fallbacks apply only if GetJsonData leaves name or format empty; as written, it
      // always supplies "AppBuilder" and "json".
      string fileFormat = string.IsNullOrEmpty(format) ? "json" : format;
      string n = string.IsNullOrEmpty(name) ? "AppBuilder" : name;

      // Create file save dialog
      Rhino.UI.SaveFileDialog save = new Rhino.UI.SaveFileDialog();
      save.FileName = n;
      // With the json format, the filter reads "json files (*.json)|*.json".
      save.Filter = $"{fileFormat} files (*.{fileFormat})|*.{fileFormat}";

      if (DefaultFileDirectory != null)
        save.InitialDirectory = DefaultFileDirectory;

      if (save.ShowSaveDialog())
      {
        if (save.FileName != null)
        {
          // The folder is remembered before the write, so a later save dialog opens there even if
          // this write throws.
          DefaultFileDirectory = System.IO.Path.GetDirectoryName(save.FileName);
          System.IO.File.WriteAllText(save.FileName, JsonConvert.SerializeObject(jsonData, Formatting.Indented));
        }
      }
    }

    /// <summary>
    /// The method returns true exactly when a solve has produced an App, and jsonData is null
    /// otherwise. The name and format are fixed values.
    /// </summary>
    public bool GetJsonData(out JObject jsonData, out string name, out string format)
    {
      jsonData = App?.ToJObject();
      name = "AppBuilder";
      format = "json";
      return App != null;
    }

    public string GetOutputName() => "AppBuilder";

    protected override System.Drawing.Bitmap Icon => Properties.Resources.AppBuilder_App_24;
  }
}
