/*
 * Hidden, obsolete component that builds a legacy "set browser location" button action from label,
 * icon, tooltip, four location parts and a link target, all optional. SolveInstance reads eight
 * inputs by index and passes absent ones on as null. It checks the target text against the browser
 * target enum and emits the action wrapped in a goo. The location parts are carried side by side,
 * and this code does not enforce the precedence the input descriptions state (URI over path over
 * search over hash).
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.SDK.Util;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.Properties;
using System;
using System.Drawing;

namespace DalraDor.Components.AppBuilder
{
  [Obsolete]
  public class OBSOLETE_250824_AppBuilderActionSetBrowserLocationComponent : AppBuilderBaseActionComponent
  {
    public OBSOLETE_250824_AppBuilderActionSetBrowserLocationComponent() :
      base("SetBrowserLocation Action", "SetBrowserLocation", "Create an App Builder \"Set browser location\" action.")
    {
    }
    /// <summary>
    /// Keeping this GUID unchanged lets saved definitions that still contain the hidden component
    /// load.
    /// </summary>
    public override Guid ComponentGuid => new Guid("682458FC-83D9-4871-830B-8B8FD4A0939C");

    // Hides this component in the Grasshopper UI
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter(
        "Label",
        "L",
        "Label of the button. Optional, defaults to \"Set location\".",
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
        "URI",
        "U",
        "URI to set. If this is defined, pathname, search and hash are ignored.",
        GH_ParamAccess.item);
      pManager.AddTextParameter(
        "Path",
        "P",
        "Path to set (using the current origin). If this is defined, search and hash are ignored.",
        GH_ParamAccess.item);
      pManager.AddTextParameter(
        "Search",
        "S",
        "Search string to set (using the current origin and path). If this is defined, hash is ignored.",
        GH_ParamAccess.item);
      pManager.AddTextParameter(
        "Hash",
        "H",
        "Hash to set (using the current origin, path and search).",
        GH_ParamAccess.item);
      // This nickname "T" is the same as the Tooltip input's nickname, so the two inputs are told
      // apart by position and full name.
      pManager.AddTextParameter(
        "Target",
        "T",
        "Optional target. One of \"_self\", \"_blank\", \"_parent\", or \"_top\".",
        GH_ParamAccess.item);

      // Every input is optional, so any combination of location parts, including none, still
      // produces an action.
      for (int i = 0; i < pManager.ParamCount; i++)
      {
        pManager[i].Optional = true;
      }
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(
        new ParameterComponents.AppBuilder.AppBuilderLegacyActionSetBrowserLocationParam(),
        "Action",
        "A",
        "An App Builder \"Set browser location\" action that can be included in an actions widget.",
        GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      GH_String labelGoo = null; string label = DA.GetData(0, ref labelGoo) ? labelGoo.Value : null;
      GH_String iconGoo = null; string icon = DA.GetData(1, ref iconGoo) ? iconGoo.Value : null;
      GH_String tooltipGoo = null; string tooltip = DA.GetData(2, ref tooltipGoo) ? tooltipGoo.Value : null;

      GH_String hrefGoo = null; string href = DA.GetData(3, ref hrefGoo) ? hrefGoo.Value : null;
      GH_String pathnameGoo = null; string pathname = DA.GetData(4, ref pathnameGoo) ? pathnameGoo.Value : null;
      GH_String searchGoo = null; string search = DA.GetData(5, ref searchGoo) ? searchGoo.Value : null;
      GH_String hashGoo = null; string hash = DA.GetData(6, ref hashGoo) ? hashGoo.Value : null;
      GH_String targetGoo = null; string target = DA.GetData(7, ref targetGoo) ? targetGoo.Value : null;

      // An empty or missing target skips this check. A non-empty target that parses to the enum's
      // default value gets a warning and is dropped, so the action is still produced, just without
      // a target.
      if (!string.IsNullOrEmpty(target) && JsonUtils.Parse<AppBuilderOpenBrowserTargetEnum>(target) == default(AppBuilderOpenBrowserTargetEnum))
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The target \"" + target + "\" is not supported.");
        target = null;
      }

      AppBuilderLegacyActionSetBrowserLocationGoo setLocation = new AppBuilderLegacyActionSetBrowserLocationGoo();
      // Target is parsed a second time, into the nullable enum, only if the text survived the
      // check above; otherwise it stays null.
      setLocation.Value = new AppBuilderLegacyActionSetBrowserLocation
      {
        Properties = new AppBuilderLegacyActionPropsSetBrowserLocation
        {
          Label = label,
          Icon = icon,
          Tooltip = tooltip,
          Href = href,
          Pathname = pathname,
          Search = search,
          Hash = hash,
          Target = string.IsNullOrEmpty(target)? null : JsonUtils.Parse<AppBuilderOpenBrowserTargetEnum?>(target),
        },
      };
      DA.SetData(0, setLocation);
    }

    /// <summary>
    /// Uses the beta bitmap from the resources, like the other legacy action components.
    /// </summary>
    protected override Bitmap Icon => Resources.sd_beta_icon_24x24;
  }
}
