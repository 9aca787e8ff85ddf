/*
 * Builds an App Builder "set browser location" action from five optional text inputs: a full URI,
 * path, search, hash and target. Each missing input becomes null. The target is checked against
 * the known target enum, and an unrecognised value raises a warning and is dropped instead of
 * failing the solve. All four location values are forwarded as given; the precedence named in the
 * input descriptions is not applied here.
 */
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ElviDex.SDK.Util;
using System;

namespace DalraDor.Components.AppBuilder
{
  public class AppBuilderActionSetBrowserLocationComponent : AppBuilderBaseActionComponent
  {
    public AppBuilderActionSetBrowserLocationComponent()
      : base("Set Browser Location Action", "SetBrowserLocation", "Create an App Builder \"Set browser location\" action.")
    { }

    public override Guid ComponentGuid => new Guid("90F5B855-9C2D-49A9-A526-A40765B277C4");

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("URI", "U", "URI to set. If this is defined, pathname, search and hash are ignored.", GH_ParamAccess.item);
      pManager.AddTextParameter("Path", "P", "Path to set (using the current origin). If this is defined, search and hash are ignored.", GH_ParamAccess.item);
      pManager.AddTextParameter("Search", "S", "Search string to set (using the current origin and path). If this is defined, hash is ignored.", GH_ParamAccess.item);
      pManager.AddTextParameter("Hash", "H", "Hash to set (using the current origin, path and search).", GH_ParamAccess.item);
      pManager.AddTextParameter("Target", "T", "Optional target. One of \"_self\", \"_blank\", \"_parent\", or \"_top\".", GH_ParamAccess.item);

      // All inputs are optional, so any subset, including none, still yields an action.
      for (int i = 0; i < pManager.ParamCount; i++)
        pManager[i].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddParameter(
        new AppBuilderActionSetBrowserLocationParam(),
        "Action", "A",
        "An App Builder \"Set browser location\" action that can be used for an action control.",
        GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      GH_String inputHref = null;
      var href = DA.GetData(0, ref inputHref) ? inputHref.Value : null;

      GH_String inputPathname = null;
      var pathname = DA.GetData(1, ref inputPathname) ? inputPathname.Value : null;

      GH_String inputSearch = null;
      var search = DA.GetData(2, ref inputSearch) ? inputSearch.Value : null;

      GH_String inputHash = null;
      var hash = DA.GetData(3, ref inputHash) ? inputHash.Value : null;

      GH_String inputTarget = null;
      var target = DA.GetData(4, ref inputTarget) ? inputTarget.Value : null;
      // Null or empty targets skip the check. A non-empty value that parses to Unknown, for
      // example "_new", produces a warning and is cleared to null, so the action carries no target
      // rather than an unsupported one.
      if (!string.IsNullOrEmpty(target) && JsonUtils.Parse<AppBuilderOpenBrowserTargetEnum>(target) == AppBuilderOpenBrowserTargetEnum.Unknown)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The target \"" + target + "\" is not supported.");
        target = null;
      }

      var outputGoo = new AppBuilderActionSetBrowserLocationGoo();

      // Target is parsed a second time, as a nullable enum. By then it is null, empty, or a value
      // that did not parse to Unknown, so only recognised targets such as "_blank" reach the
      // model.
      outputGoo.Value = new AppBuilderActionSetBrowserLocation
      {
        Properties = new AppBuilderActionPropsSetBrowserLocation
        {
          Href = href,
          Pathname = pathname,
          Search = search,
          Hash = hash,
          Target = !string.IsNullOrEmpty(target) ? JsonUtils.Parse<AppBuilderOpenBrowserTargetEnum?>(target) : null,
        },
      };

      DA.SetData(0, outputGoo);
    }
  }
}
