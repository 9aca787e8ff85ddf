/*
 * Builds an App Builder app model from a tree of containers and offers it as an indented JSON file
 * through a context-menu item, since the component has no outputs. BeforeSolveInstance clears App
 * and SolveInstance rebuilds it, so the menu export and GetJsonData only have data after a solve
 * has run. GetJsonData and GetOutputName let other code read the same result. DefaultFileDirectory
 * keeps the last save folder for this component instance, and later save dialogs open there.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using Rhino.UI;
using ElviDex.Public.Model;
using DalraDor.ParameterComponents.AppBuilder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DalraDor.Components.AppBuilder
{
  [Obsolete("This component is obsolete. Please use the latest \"App\" component instead.")]
  public class OBSOLETE_241014_AppBuilderAppComponent : AppBuilderBaseComponent, ISdJsonOutput
  {
    public OBSOLETE_241014_AppBuilderAppComponent()
      : base(
      "App",
      "App",
      "Create an App Builder application from a list of containers."
    ) { }

    public override Guid ComponentGuid => new Guid("9BF022E6-1E7A-47A5-B1EF-E59ECBC0DD2F");
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddParameter(
        new AppBuilderContainerParam(),
        "Containers",
        "C",
        "A list of containers for the web app layout.",
        GH_ParamAccess.tree
      );

      // Optional, so with nothing connected the solve still runs and yields an empty app with a
      // remark.
      pManager[0].Optional = true;
    }
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      // No ouputs, we override the menu item instead
    }

    /// <summary>
    /// Use this to store the results
    /// </summary>
    private Models.AppBuilder.AppBuilderApp App { get; set; }
    /// <summary>
    /// Will store the last directory used to save a file
    /// </summary>
    private string DefaultFileDirectory { get; set; }

    /// <summary>
    /// Use this to reset the results
    /// </summary>
    protected override void BeforeSolveInstance()
    {
      // Cleared before each solve so that a solve that stops early leaves no stale app to export.
      App = null;
      base.BeforeSolveInstance();
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Collect input data
      GH_Structure<Goos.AppBuilder.AppBuilderContainerGoo> GH_Containers;
      List<Models.AppBuilder.AppBuilderContainer> containerList = [];
      if (DA.GetDataTree(
        0,
        out GH_Containers
      ))
      {
        // AllData(true) flattens every branch and skips nulls. Invalid goos become null here and
        // are then filtered out, so only valid container models reach the app.
        containerList = GH_Containers
          .AllData(true)
          .Select(goo => goo.IsValid && goo is Goos.AppBuilder.AppBuilderContainerGoo cGoo ? cGoo.Value : null)
          .Where(c => c != null)
          .ToList();

        // Any difference between the kept count and the structure's count raises the remark. For
        // example, 4 containers with 1 invalid gives 3 kept and the remark.
        if (containerList.Count != GH_Containers.Count())
          AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Some containers are invalid and will be skipped.");
      }
      // Also reached when the input has no data, because containerList stays empty.
      if (containerList.Count == 0)
        AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "The app is empty, no containers are defined.");

      // Create app
      App = new()
      {
        Containers = containerList
      };
    }

    public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
    {
      base.AppendAdditionalMenuItems(menu);

      // Write to file
      GH_DocumentObject.Menu_AppendItem(
        menu,
        "Export json",
        Menu_RunLocalClicked
      );
    }
    private void Menu_RunLocalClicked(object sender, EventArgs e)
    {
      JObject jsonData;
      string name;
      string format;
      // Returns early when App is null, for example when the component has not solved yet, so no
      // dialog appears.
      if (!GetJsonData(out jsonData, out name, out format))
        return;

      // With the current GetJsonData, name and format are always "AppBuilder" and "json", so these
      // fallbacks are not reached.
      string fileFormat = string.IsNullOrEmpty(format) ? "json" : format;
      string fileName = string.IsNullOrEmpty(name) ? "AppBuilder" : name;

      Rhino.UI.SaveFileDialog dialog = new()
      {
        FileName = fileName,
        Filter = $"{fileFormat} files (*.{fileFormat})|*.{fileFormat}",
      };
      if (DefaultFileDirectory != null)
        dialog.InitialDirectory = DefaultFileDirectory;
      if (dialog.ShowSaveDialog() && dialog.FileName != null)
      {
        // The folder is stored only after a confirmed save, and the next dialog reuses it as
        // InitialDirectory.
        DefaultFileDirectory = System.IO.Path.GetDirectoryName(dialog.FileName);
        System.IO.File.WriteAllText(dialog.FileName, JsonConvert.SerializeObject(jsonData, Formatting.Indented));
      }
    }

    public bool GetJsonData(out JObject jsonData, out string name, out string format)
    {
      // When App is null, jsonData is null and the method returns false.
      jsonData = App?.ToJObject();
      name = "AppBuilder";
      format = "json";

      return App != null;
    }

    public string GetOutputName()
    {
      return "AppBuilder";
    }

    protected override System.Drawing.Bitmap Icon => Properties.Resources.AppBuilder_App_24;
  }
}
