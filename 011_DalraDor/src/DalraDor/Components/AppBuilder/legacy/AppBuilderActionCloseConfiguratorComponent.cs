/*
 * Hidden, obsolete component that builds a legacy "close configurator" action from optional label,
 * icon and tooltip text. It outputs the action wrapped in a goo for an actions widget.
 * SolveInstance reads the three inputs by index in registration order, passes absent ones on as
 * null, and emits one action per solve.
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
  public class OBSOLETE_250824_AppBuilderActionCloseConfiguratorComponent : AppBuilderBaseActionComponent
  {
    public OBSOLETE_250824_AppBuilderActionCloseConfiguratorComponent() :
      base("CloseConfigurator Action", "CloseConfigurator", "Create an App Builder \"Close configurator\" action. This action will only work when running the app inside an eCommerce integration for App Builder, e.g. for Shopify or WooCommerce.")
    {
    }
    /// <summary>
    /// Keeping this GUID unchanged lets saved definitions that still contain the component load,
    /// even though it is hidden from the toolbar.
    /// </summary>
    public override Guid ComponentGuid => new Guid("01C99FDA-23E6-4FC0-B372-B4A799A2C7E2");

    // Hides this component in the Grasshopper UI
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter(
        "Label",
        "L",
        "Label of the button. Optional, defaults to \"Close configurator\".",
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

      // All three inputs are optional, so the component solves with nothing connected and then
      // produces an action whose properties are all null.
      for (int i = 0; i < pManager.ParamCount; i++)
      {
        pManager[i].Optional = true;
      }
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(
        new ParameterComponents.AppBuilder.AppBuilderLegacyActionCloseConfiguratorParam(),
        "Action",
        "A",
        "An App Builder \"Close configurator\" action that can be included in an actions widget.",
        GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // A missing label is passed on as null; this code does not fill in the "Close configurator"
      // default named in the input description.
      GH_String labelGoo = null; string label = DA.GetData(0, ref labelGoo) ? labelGoo.Value : null;
      GH_String iconGoo = null; string icon = DA.GetData(1, ref iconGoo) ? iconGoo.Value : null;
      GH_String tooltipGoo = null; string tooltip = DA.GetData(2, ref tooltipGoo) ? tooltipGoo.Value : null;

      AppBuilderLegacyActionCloseConfiguratorGoo closeConfigurator = new AppBuilderLegacyActionCloseConfiguratorGoo();
      closeConfigurator.Value = new AppBuilderLegacyActionCloseConfigurator
      {
        Properties = new AppBuilderLegacyActionPropsCloseConfigurator
        {
          Label = label,
          Icon = icon,
          Tooltip = tooltip,
        },
      };
      DA.SetData(0, closeConfigurator);
    }

    /// <summary>
    /// Legacy components show the beta bitmap from the resources.
    /// </summary>
    protected override Bitmap Icon => Resources.sd_beta_icon_24x24;
  }
}
