/*
 * Builds an App Builder application model from three optional data trees (containers, parameter
 * definitions and instances) and offers it for export and upload. Each solve clears the cached App
 * in BeforeSolveInstance, then SolveInstance rebuilds it. As a result, the JSON export menu item
 * and GetJsonData only see the result of the latest solve. The Publish button on the custom
 * attributes does not read App at all; it uploads the whole active canvas document through the
 * shared service container. The component has no output parameters, so the model leaves it only
 * through ISdJsonOutput or the file export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Rhino;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Model;
using ElviDex.Public.Rhino.Ui;

namespace DalraDor.Components.AppBuilder
{
  public class AppBuilderAppComponent 
    : AppBuilderBaseComponent
    , ISdJsonOutput
  {
    #region Constructor
    public AppBuilderAppComponent()
    : base("App", "App", "Create an App Builder application from a list of containers.")
    {
    }
    #endregion

    #region Public properties
    public override Guid ComponentGuid => new Guid("440742D6-3C9D-4DF6-B35C-D553EC865DFC");
    public override GH_Exposure Exposure => GH_Exposure.primary;
    #endregion

    #region Public methods
    public override void CreateAttributes()
    {
      // The button handler is an async lambda wrapped in an Action, so it runs fire-and-forget and
      // nothing else awaits it. Any exception from the upload must therefore be caught here. The
      // error dialog is sent back to Rhino's UI thread because code after the await is not
      // guaranteed to resume there.
      m_attributes = new ButtonComponentAttributes(this, "Publish", new Action(async () =>
      {
        try
        {
          // This is null when no canvas is active, and it is passed to the upload service
          // unchanged.
          var doc = Grasshopper.Instances.ActiveCanvas?.Document;
          await SdForGhIocContainer.InternalServices.UploadService.UploadDocument(doc);
        }
        catch (Exception ex)
        {
          RhinoApp.InvokeOnUiThread(new Action(() =>
          {
            RhinoUiUtils.DisplayError("Upload failed: " + ex.Message, "ElviDex Upload Error", SdForGhIocContainer.DocumentEditor);
          }));
        }
      }), fontSize: 3.5f, toolTip: "Upload your model to ElviDex and publish it as an App.");
    }

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddParameter(new ParameterComponents.AppBuilder.AppBuilderContainerParam(), "Containers", "C", "A list of containers for the web app layout.", GH_ParamAccess.tree);
      // All three inputs are optional, so an unconnected input simply leaves its list empty.
      pManager[0].Optional = true;

      pManager.AddParameter(new ParameterComponents.AppBuilder.AppBuilderParameterDefinitionParam(), "Parameters", "P", "A list of dynamic parameter definitions that can be referenced.", GH_ParamAccess.tree);
      pManager[1].Optional = true;

      pManager.AddParameter(new ParameterComponents.AppBuilder.AppBuilderInstanceDefinitionParam(), "Instances", "I", "A list of ElviDex model instances. The sessions referenced by the instances must be defined in the App's theme.", GH_ParamAccess.tree);
      pManager[2].Optional = true;
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
    }

    protected override void BeforeSolveInstance()
    {
      // Clearing App here means a solve that throws leaves no stale model behind for export.
      App = null;
      base.BeforeSolveInstance();
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      List<Models.AppBuilder.AppBuilderContainer> containers = new List<Models.AppBuilder.AppBuilderContainer>();
      if (DA.GetDataTree(0, out Grasshopper.Kernel.Data.GH_Structure<Goos.AppBuilder.AppBuilderContainerGoo> containersGoo))
      {
        // Flattens every branch and maps invalid or mistyped goo to null, then drops the nulls, so
        // only usable container models remain, in tree order.
        containers = containersGoo.AllData(true)
            .Select(goo => goo.IsValid && goo is Goos.AppBuilder.AppBuilderContainerGoo ? ((Goos.AppBuilder.AppBuilderContainerGoo)goo).Value : null)
            .Where(c => c != null)
            .ToList();

        // A difference in count means at least one entry was dropped; for example, five items with
        // one invalid give four containers and a single warning.
        if (containers.Count != containersGoo.Count())
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some containers are invalid and will be skipped.");
        }
      }
      // This also fires when the input is unconnected, yet the App is still built with an empty
      // container list.
      if (containers.Count == 0)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The app is empty, no containers are defined.");
      }

      List<Models.AppBuilder.AppBuilderParameterDefinition> parameters = new List<Models.AppBuilder.AppBuilderParameterDefinition>();
      if (DA.GetDataTree(1, out Grasshopper.Kernel.Data.GH_Structure<Goos.AppBuilder.AppBuilderParameterDefinitionGoo> parametersGoo))
      {
        parameters = parametersGoo.AllData(true)
            .Select(goo => goo.IsValid && goo is Goos.AppBuilder.AppBuilderParameterDefinitionGoo ? ((Goos.AppBuilder.AppBuilderParameterDefinitionGoo)goo).Value : null)
            .Where(c => c != null)
            .ToList();

        if (parameters.Count != parametersGoo.Count())
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some parameters are invalid and will be skipped.");
        }
      }

      List<Models.AppBuilder.AppBuilderInstanceDefinition> instances = new List<Models.AppBuilder.AppBuilderInstanceDefinition>();
      if (DA.GetDataTree(2, out Grasshopper.Kernel.Data.GH_Structure<Goos.AppBuilder.AppBuilderInstanceDefinitionGoo> instancesGoo))
      {
        instances = instancesGoo.AllData(true)
            .Select(goo => goo.IsValid && goo is Goos.AppBuilder.AppBuilderInstanceDefinitionGoo ? ((Goos.AppBuilder.AppBuilderInstanceDefinitionGoo)goo).Value : null)
            .Where(c => c != null)
            .ToList();

        if (instances.Count != instancesGoo.Count())
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Some instances are invalid and will be skipped.");
        }
      }

      // Empty parameter and instance lists are stored as null, while Containers keeps an empty
      // list when nothing was given.
      App = new Models.AppBuilder.AppBuilderApp() {
        Containers = containers,
        Parameters = parameters.Count > 0 ? parameters : null,
        Instances = instances.Count > 0 ? instances : null
      };
    }

    public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
    {
      base.AppendAdditionalMenuItems(menu);

      Menu_AppendItem(menu, "Export json", Menu_RunLocalClicked);
    }

    #endregion

    #region Private methods
    private void Menu_RunLocalClicked(object sender, EventArgs e)
    {
      // Nothing is exported until a solve has produced an App.
      if (!GetJsonData(out JObject jsonData, out string name, out string format))
        return;

      if (string.IsNullOrEmpty(format))
        format = "json";
      if (string.IsNullOrEmpty(name))
        name = "AppBuilder";

      var fileDialog = new Rhino.UI.SaveFileDialog();
      fileDialog.FileName = name;
      // With format json, the filter reads json files (*.json)|*.json.
      fileDialog.Filter = $"{format} files (*.{format})|*.{format}";
      if (DefaultFileDirectory != null)
        fileDialog.InitialDirectory = DefaultFileDirectory;
      if (fileDialog.ShowSaveDialog() && fileDialog.FileName != null)
      {
        // The folder is remembered for this component instance only and becomes the starting
        // folder of the next export.
        DefaultFileDirectory = System.IO.Path.GetDirectoryName(fileDialog.FileName);
        // Overwrites any existing file with indented JSON of the App.
        System.IO.File.WriteAllText(fileDialog.FileName, JsonConvert.SerializeObject(jsonData, Formatting.Indented));
      }
    }
    #endregion
    #region Protected methods and properties
    public override string DocumentationPath => "build-app";

    public override System.Drawing.Bitmap ComponentIcon => Properties.Resources.AppBuilder_App_24;
    #endregion
    #region Public ISdJsonOutput implementation
    /// <summary>
    /// Returns false with null jsonData when no App exists; name and format are always set to fixed
    /// values.
    /// </summary>
    public bool GetJsonData(out JObject jsonData, out string name, out string format)
    {
      jsonData = App?.ToJObject();
      name = "AppBuilder";
      format = "json";
      return App != null;
    }
    public string GetOutputName()
    {
      return "AppBuilder";
    }
    #endregion
    #region Private methods and properties
    private string DefaultFileDirectory { get; set; } = null;

    private Models.AppBuilder.AppBuilderApp App { get; set; } = null;

    #endregion
  }
}
