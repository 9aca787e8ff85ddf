/*
 * Hidden, obsolete component that builds a legacy "set parameter value" button action. It holds
 * button text (label, icon, tooltip), a reference to a parameter by name and optional session id,
 * and the value to set as text. SolveInstance reads six inputs by index, passes absent ones on as
 * null, and emits the action wrapped in a goo.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.Properties;
using System;
using System.Drawing;

namespace DalraDor.Components.AppBuilder
{
  [Obsolete]
  public class OBSOLETE_250824_AppBuilderActionSetParameterValueComponent : AppBuilderBaseActionComponent
  {
    public OBSOLETE_250824_AppBuilderActionSetParameterValueComponent() :
      base("SetParameterValue Action", "SetParameterValue", "Create an App Builder \"Set parameter value\" action.")
    {
    }
    /// <summary>
    /// Keeping this GUID unchanged lets saved definitions that still contain the hidden component
    /// load.
    /// </summary>
    public override Guid ComponentGuid => new Guid("2B8C838C-64DA-4A76-9E92-9728F879B2C2");

    // Hides this component in the Grasshopper UI
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter(
        "Label",
        "L",
        "Label of the button. Optional, defaults to \"Set parameter\".",
        GH_ParamAccess.item);
      pManager.AddTextParameter(
        "Icon",
        "I",
        "An icon name. See list of icons in the documentation.",
        GH_ParamAccess.item);
      pManager.AddTextParameter(
        "Tooltip",
        "T",
        "Optional tooltip.",
        GH_ParamAccess.item);

      pManager.AddTextParameter(
        "Name",
        "N",
        "The name of a parameter to reference.",
        GH_ParamAccess.item);
      pManager.AddTextParameter(
        "SessionId",
        "SId",
        "Id of the session the referenced parameter belongs to. No need to set this unless your App uses dynamic parameters or multiple models.",
        GH_ParamAccess.item);

      pManager.AddTextParameter(
        "Value",
        "V",
        "The value to set.",
        GH_ParamAccess.item);

      // Only inputs 0, 1, 2 and 4 are optional. Name (3) and Value (5) stay required, so
      // Grasshopper does not run SolveInstance while either has no data. These indices must match
      // the registration order above.
      pManager[0].Optional = true;
      pManager[1].Optional = true;
      pManager[2].Optional = true;
      pManager[4].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(
        new ParameterComponents.AppBuilder.AppBuilderLegacyActionSetParameterValueParam(),
        "Action",
        "A",
        "An App Builder \"Set parameter value\" action that can be included in an actions widget.",
        GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      GH_String labelGoo = null; string label = DA.GetData(0, ref labelGoo) ? labelGoo.Value : null;
      GH_String iconGoo = null; string icon = DA.GetData(1, ref iconGoo) ? iconGoo.Value : null;
      GH_String tooltipGoo = null; string tooltip = DA.GetData(2, ref tooltipGoo) ? tooltipGoo.Value : null;

      GH_String nameGoo = null; string name = DA.GetData(3, ref nameGoo) ? nameGoo.Value : null;
      GH_String sessionIdGoo = null; string sessionId = DA.GetData(4, ref sessionIdGoo) ? sessionIdGoo.Value : null;
      // Value is taken as text whatever the referenced parameter's type; this code does no
      // conversion or check against that parameter.
      GH_String valueGoo = null; string value = DA.GetData(5, ref valueGoo) ? valueGoo.Value : null;

      AppBuilderLegacyActionSetParameterValueGoo setParameterValue = new AppBuilderLegacyActionSetParameterValueGoo();
      // The parameter reference is always created, with SessionId left null when that input is
      // empty.
      setParameterValue.Value = new AppBuilderLegacyActionSetParameterValue
      {
        Properties = new AppBuilderLegacyActionPropsSetParameterValue
        {
          Label = label,
          Icon = icon,
          Tooltip = tooltip,
          Parameter = new AppBuilderActionParameterRef
          {
            Name = name,
            SessionId = sessionId,
          },
          Value = value,
        },
      };
      DA.SetData(0, setParameterValue);
    }

    /// <summary>
    /// Uses the beta bitmap from the resources, as the other legacy components do.
    /// </summary>
    protected override Bitmap Icon => Resources.sd_beta_icon_24x24;
  }
}
