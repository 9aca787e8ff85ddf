/*
 * Builds one parameter-control definition that references an input parameter by name, and sends it
 * out as a single goo. Optional inputs set a display name, tooltip, accept/reject validation flag,
 * a settings object and a session id. SolveInstance reads inputs by index, so those indices must
 * match the order in RegisterInputParams. Any input with no data becomes null. Display name,
 * tooltip and settings are grouped into Overrides, while the validation flag and session id sit
 * directly on the properties.
 */
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using System;

namespace DalraDor.Components.AppBuilder
{
  public class AppBuilderControlParameterRefComponent : AppBuilderBaseControlComponent
  {
    public AppBuilderControlParameterRefComponent()
      : base("Parameter Control", "ParamCtrl", "Create a control for an input parameter in Grasshopper.")
    {
    }
    
    public override Guid ComponentGuid => new Guid("59AD7E37-0B28-443B-83D4-EE80B5F0E0F4");

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("Name", "N", "The name of a parameter to reference in the definition.", GH_ParamAccess.item);
      pManager.AddTextParameter("Display Name", "D", "Define a custom name for this parameter control in the App.", GH_ParamAccess.item);
      pManager[1].Optional = true;
      pManager.AddTextParameter("Tooltip", "T", "Add a tooltip to this parameter control in the App.", GH_ParamAccess.item);
      pManager[2].Optional = true;
      pManager.AddBooleanParameter("Validation", "V", "If true, updating the parameter in the web application will only happen after clicking the “Accept” button.", GH_ParamAccess.item);
      pManager[3].Optional = true;
      // The settings input takes the plugin's own generic settings parameter type, not a built-in
      // Grasshopper type.
      pManager.AddParameter(new AppBuilderParamSettingsGenericParam(), "Settings", "S", "Settings modifying the behaviour and style of the referenced parameter.", GH_ParamAccess.item);
      pManager[4].Optional = true;
      pManager.AddTextParameter("SessionId", "SId", "Id of the session the referenced parameter belongs to. No need to set this unless your App uses dynamic parameters or multiple models.", GH_ParamAccess.item);
      pManager[5].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(new AppBuilderControlParameterRefParam(), "Control", "C", "A control definition that can be included in a controls widget.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      GH_String ghName = null;
      string name = DA.GetData(0, ref ghName) ? ghName.Value : null;

      GH_String ghDisplayName = null;
      string displayName = DA.GetData(1, ref ghDisplayName) ? ghDisplayName.Value : null;

      GH_String ghTooltip = null;
      string tooltip = DA.GetData(2, ref ghTooltip) ? ghTooltip.Value : null;

      GH_Boolean ghValidation = null;
      // A nullable bool keeps three states: true, false, and null when nothing is connected, so an
      // unset flag is not stored as false.
      bool? validation = DA.GetData(3, ref ghValidation) ? ghValidation.Value : (bool?)null;

      AppBuilderParamSettingsGenericGoo ghSettings = null;
      // With no settings input, settings is null, and it only adds to Overrides when it is set.
      AppBuilderParamSettingsGeneric settings = DA.GetData(4, ref ghSettings) ? ghSettings.Value : null;

      GH_String ghSessionId = null;
      string sessionId = DA.GetData(5, ref ghSessionId) ? ghSessionId.Value : null;

      AppBuilderControlParameterRefGoo controlGoo = new AppBuilderControlParameterRefGoo
      {
        Value = new AppBuilderControlParameterRef
        {
          Properties = new AppBuilderControlPropsParameterRef
          {
            Name = name,
            AcceptRejectMode = validation,
            SessionId = sessionId,
            Overrides = displayName == null && tooltip == null && settings == null ? null : new AppBuilderControlPropsParameterRefOverrides
            {
              DisplayName = displayName,
              Tooltip = tooltip,
              Settings = settings
            }
          }
        }
      };
      DA.SetData(0, controlGoo);
    }
  }
}
