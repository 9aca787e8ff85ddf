/*
 * Builds or edits the mobile-fallback settings of a container. When input 0 carries an existing
 * object, SolveInstance works on the result of its Clone; otherwise it starts from a new object.
 * Each of inputs 1 to 3 that holds data then overwrites one property. The outputs report the
 * resulting values at the same indices as the inputs. Parameters are created through
 * CreateTemplateParameter, whose cases must cover indices 0 to TotalParamCount minus 1.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents.AppBuilder;
using System;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// Creates an <see cref="AppBuilderContainerMobileFallback"/> object and passes it downstream.
  /// </summary>
  public class AppBuilderContainerMobileFallbackComponent : AppBuilderBasePassThroughComponent
  {
    /// <summary>
    /// Creates a new instance of <see cref="AppBuilderContainerMobileFallbackComponent"/>.
    /// </summary>
    public AppBuilderContainerMobileFallbackComponent()
      : base(
          "Container Mobile Fallback",
          "CMF",
          "Behaviour of a container in a mobile device")
    {
    }

    /// <inheritdoc/>
    public override Guid ComponentGuid => new Guid("0AA92DC4-AE2E-447A-8311-015FCF8B3F5B");

    /// <inheritdoc/>
    public override GH_Exposure Exposure => GH_Exposure.primary;

    /// <inheritdoc/>
    public override int TotalParamCount => 4;

    /// <summary>
    /// Only Location, index 3, is checked by HasInputErrors before solving.
    /// </summary>
    static readonly int[] _validationIndices = new int[]
    {
      3
    };

    /// <inheritdoc/>
    public override IGH_Param CreateTemplateParameter(int index)
    {
      // Each index from 0 to 3 yields a fresh parameter; any other index returns null.
      switch (index)
      {
        case 0:
          return new AppBuilderContainerMobileFallbackParam { Optional = true };
        case 1:
          return new Param_Boolean
          {
            Name = "Disabled",
            NickName = "D",
            Description = "If the anchor should be completely disabled.",
            Access = GH_ParamAccess.item,
            Optional = true,
          };
        case 2:
          var iconParam = new AppBuilderIconParam();
          // Because the name is prefixed first, the description built two lines below embeds the
          // already-prefixed name.
          iconParam.Name = "Preview " + iconParam.Name;
          iconParam.NickName = "P" + iconParam.NickName;
          iconParam.Description = "Either a different or a new preview icon to show. If undefined, the original " + iconParam.Name + " logic will be used.\n" + iconParam.Description;
          return iconParam;
        case 3:
          // Point anchors are switched off, so this parameter accepts only the four side names.
          return new AppBuilderContainerLocationParam
          {
            Name = "Location",
            NickName = "L",
            Description = "Fallback container to be used (\"left\", \"right\", \"top\", \"bottom\")",
            Access = GH_ParamAccess.item,
            Optional = true,
            AllowSet3DPoint = false,
            AllowSetScreenPoint = false,
          };
        default:
          return null;
      }
    }

    /// <inheritdoc/>
    protected override int[] DefaultVisibleInputParams => new int[]
    {   
      3
    };

    /// <inheritdoc/>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // When the Location input has errors, the method returns before any output is set.
      if (HasInputErrors(_validationIndices))
        return;

      // Get input data
      var goo = new AppBuilderContainerMobileFallbackGoo();

      // Get existing data
      if (TryGetInput(DA, 0, out AppBuilderContainerMobileFallbackGoo inputGoo) && inputGoo?.Value != null)
        goo.Value = inputGoo.Value.Clone();
      else
        goo.Value = new AppBuilderContainerMobileFallback();

      // Disabled
      if (TryGetInput<GH_Boolean>(DA, 1, out var disabledGh))
        goo.Value.Disabled = disabledGh.Value;

      // Preview icon
      if (TryGetInput<GH_String>(DA, 2, out var iconGh))
        goo.Value.PreviewIcon = iconGh.Value;

      // Location
      if (TryGetInput<GH_String>(DA, 3, out var locationGh))
      {
        // The success flag and message are discarded, so the parsed result is used whether or not
        // parsing succeeded.
        AppBuilderContainerLocationParam.TryParseLocationEnum(
          locationGh.Value,
          out var newLocation,
          out _);
        // A supplied Location always replaces the container that came from the cloned input.
        goo.Value.Container = newLocation;
      }

      // Outputs
      SetOutput(DA, 0, goo);
      // Disabled and PreviewIcon are written even when they are null or unset in the model.
      SetOutput(DA, 1, goo.Value.Disabled);
      SetOutput(DA, 2, goo.Value.PreviewIcon);
      // An Unknown container leaves output 3 unset. Any other value is written as its lower-cased
      // enum name, so a member named Bottom becomes "bottom".
      if (goo.Value.Container != AppBuilderContainerTypeEnum.Unknown)
        SetOutput(DA, 3, goo.Value.Container.ToString().ToLower());
    }
  }
}
