/*
 * Builds or edits the display properties of an App Builder container. An optional incoming object
 * on input 0 is cloned, or a new one is created. Each of inputs 1 to 11 that holds data then
 * overrides one property, and every property is echoed on the output of the same index. A missing
 * or empty ID is filled from the component's instance GUID and the iteration number. Six inputs
 * are validated up front, and the justification is kept only when it parses to a known value. Null
 * booleans are reported through fixed defaults rather than left empty.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using DalraDor.Goos;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;
using DalraDor.ParameterComponents;
using DalraDor.ParameterComponents.AppBuilder;
using System;
using System.Drawing;

namespace DalraDor.Components.AppBuilder
{
  /// <summary>
  /// Creates an <see cref="AppBuilderContainerProps"/> object and passes it downstream.
  /// </summary>
  public class AppBuilderContainerPropsComponent : AppBuilderBasePassThroughComponent
  {
    /// <summary>
    /// Creates a new instance of <see cref="AppBuilderContainerPropsComponent"/>.
    /// </summary>
    public AppBuilderContainerPropsComponent()
      : base(
          "Container Properties",
          "CP",
          "Properties of a container. Currently just compatible with containers anchored to a 3D Point or a Screen Point.")
    {
    }

    /// <inheritdoc/>
    public override Guid ComponentGuid => new Guid("E0944354-AC7C-43AC-B956-DC887E2C2583");


    /// <inheritdoc/>
    public override GH_Exposure Exposure => GH_Exposure.primary;


    /// <inheritdoc/>
    public override int TotalParamCount => 12;

    /// <summary>
    /// Width, height, both maxima, justification and custom properties are checked before solving;
    /// ID, icon, booleans and the fallback input are not.
    /// </summary>
    static readonly int[] _validationIndices = new int[]
    {
      2,
      3,
      4,
      5,
      6,
      11
    };

    /// <inheritdoc/>
    public override IGH_Param CreateTemplateParameter(int index)
    {
      // Indices 0 to 11 match TotalParamCount; any other index returns null.
      switch (index)
      {
        case 0:
          return new AppBuilderContainerPropsParam();
        case 1:
          return new Param_String
          {
            Name = "ID",
            NickName = "ID",
            Description = "Optional id of the container.",
            Access = GH_ParamAccess.item,
            Optional = true,
          };
        case 2:
          // A throwaway AppBuilderCssUnitParam supplies the default description text, which is
          // appended after the size-specific sentence.
          return new AppBuilderCssUnitParam
          {
            Name = "Width",
            NickName = "W",
            Description = "Optional width of the container. " + new AppBuilderCssUnitParam().Description,
            Access = GH_ParamAccess.item,
            Optional = true,
            MenuType = AppBuilderCssUnitMenuType.Size,
          };
        case 3:
          return new AppBuilderCssUnitParam
          {
            Name = "Height",
            NickName = "H",
            Description = "Optional height of the container. " + new AppBuilderCssUnitParam().Description,
            Access = GH_ParamAccess.item,
            Optional = true,
            MenuType = AppBuilderCssUnitMenuType.Size,
          };
        case 4:
          return new AppBuilderCssUnitParam
          {
            Name = "Max Width",
            NickName = "MW",
            Description = "Optional maximum width of the element. " + new AppBuilderCssUnitParam().Description,
            Access = GH_ParamAccess.item,
            Optional = true,
            MenuType = AppBuilderCssUnitMenuType.Size,
          };
        case 5:
          return new AppBuilderCssUnitParam
          {
            Name = "Max Height",
            NickName = "MH",
            Description = "Optional maximum height of the element. " + new AppBuilderCssUnitParam().Description,
            Access = GH_ParamAccess.item,
            Optional = true,
            MenuType = AppBuilderCssUnitMenuType.Size,
          };
        case 6:
          // Justification uses the parameter's own default name, nickname and description, unlike
          // the size inputs above.
          return new AppBuilderContainerJustificationParam();
        case 7:
          // Each throwaway AppBuilderIconParam instance supplies one default value (name, nickname
          // or description), so the prefixes and the appended text follow that parameter's
          // defaults.
          return new AppBuilderIconParam
          {
            Name = "Preview " + new AppBuilderIconParam().Name,
            NickName = "P" + new AppBuilderIconParam().NickName,
            Description = "Optional icon name or text to be displayed to show the container.\nIf it is not provided, the container is shown at all times. Otherwise, the user must click on the icon to open the container.\n" + new AppBuilderIconParam().Description,
            Optional = true,
          };
        case 8:
          return new Param_Boolean
          {
            Name = "Close Button",
            NickName = "CB",
            Description = "Option to show a close button (requires a Preview Icon).",
            Access = GH_ParamAccess.item,
            Optional = true,
          };
        case 9:
          return new Param_Boolean
          {
            Name = "Use Container",
            NickName = "UC",
            Description = "Option to use Paper component (default: true).",
            Access = GH_ParamAccess.item,
            Optional = true,
          };
        case 10:
          return new AppBuilderContainerMobileFallbackParam
          {
            Optional = true,
          };
        case 11:
          return new SdJsonObjectParam
          {
            Name = "Custom Properties",
            NickName = "CP",
            Description = "Custom properties to be added to the container as a JSON object. Useful if the front end user interface will be custom made.",
          };
        default:
          return null;
      }
    }

    /// <inheritdoc/>
    protected override int[] DefaultVisibleInputParams => new int[]
    {
      2,
      3,
      6,
    };

    /// <inheritdoc/>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // When any validated input has errors, no outputs are set for this iteration.
      if (HasInputErrors(_validationIndices))
        return;

      // Get input
      var goo = new AppBuilderContainerPropsGoo();

      // Get existing data
      TryGetInput(DA, 0, out AppBuilderContainerPropsGoo inputGoo);
      // Falls back to a new object when the input is empty or its Value is null; otherwise the
      // result of Clone is edited.
      goo.Value = inputGoo?.Value?.Clone() ?? new AppBuilderContainerProps();

      // Get container ID
      if (TryGetInput<GH_String>(DA, 1, out var idGh))
      { 
        // An explicit ID always overrides the ID carried by the cloned input.
        goo.Value.Id = idGh.Value;
      }
      else if (string.IsNullOrEmpty(goo.Value.Id))
      {
        // The generated ID has the form "<InstanceGuid>_<iteration>", so the first iteration ends
        // in "_0" and the second in "_1". Items solved in one run get distinct IDs, and a
        // non-empty ID from the input is kept as it is.
        goo.Value.Id = $"{InstanceGuid}_{DA.Iteration}";
      }

      // Get width
      if (TryGetInput<GH_String>(DA, 2, out var widthGh))
        goo.Value.Width = widthGh.Value;

      // Get height
      if (TryGetInput<GH_String>(DA, 3, out var heightGh))
        goo.Value.Height = heightGh.Value;

      // Get max width
      if (TryGetInput<GH_String>(DA, 4, out var maxWidthGh))
        goo.Value.MaxWidth = maxWidthGh.Value;

      // Get max height
      if (TryGetInput<GH_String>(DA, 5, out var maxHeightGh))
        goo.Value.MaxHeight = maxHeightGh.Value;

      // Get justification
      if (TryGetInput<GH_String>(DA, 6, out var justificationGh))
      {
        // The parse flag is discarded; the Unknown check below is what prevents an unparseable
        // string from overwriting the justification.
        AppBuilderContainerJustificationParam.TryParseJustificationEnum(
          justificationGh.Value,
          out var newJustification,
          out _);

        // Only assign if valid
        if(newJustification != AppBuilderContainerJustification.Unknown)
          goo.Value.Justification = newJustification;
      }

      // Get icon
      if (TryGetInput<GH_String>(DA, 7, out var iconGh))
        goo.Value.PreviewIcon = iconGh.Value;

      // Get close button
      if (TryGetInput<GH_Boolean>(DA, 8, out var closeButtonGh))
        goo.Value.UseCloseButton = closeButtonGh.Value;

      // Get use container
      if (TryGetInput<GH_Boolean>(DA, 9, out var useContainerGh))
        goo.Value.UseContainer = useContainerGh.Value;

      // Get mobile fallback
      if (TryGetInput<AppBuilderContainerMobileFallbackGoo>(DA, 10, out var mobileFallbackGoo))
        goo.Value.MobileFallback = mobileFallbackGoo.Value;

      // Custom properties are applied to the model through SetCustomPropertiesFromJObject, and the
      // output below reads them back through GetCustomPropertiesJson.
      if (TryGetInput<SdJsonObjectGoo>(DA, 11, out var customPropertiesGoo))
        goo.Value.SetCustomPropertiesFromJObject(customPropertiesGoo.Value);

      // Outputs
      SetOutput(DA, 0, goo);
      // When no ID was supplied, this output shows the ID generated above.
      SetOutput(DA, 1, goo.Value.Id);
      SetOutput(DA, 2, goo.Value.Width);
      SetOutput(DA, 3, goo.Value.Height);
      SetOutput(DA, 4, goo.Value.MaxWidth);
      SetOutput(DA, 5, goo.Value.MaxHeight);
      // Justification is output as its enum name without lower-casing, including Unknown when
      // nothing valid was ever set.
      SetOutput(DA, 6, goo.Value.Justification.ToString());
      SetOutput(DA, 7, goo.Value.PreviewIcon);
      // A null close-button flag is reported as false, while the model itself keeps null.
      SetOutput(DA, 8, goo.Value.UseCloseButton ?? false);
      // A null use-container flag is reported as true, matching the default stated in the
      // parameter description; the model keeps null.
      SetOutput(DA, 9, goo.Value.UseContainer ?? true);
      // The fallback object goes out as stored and may be null when neither input 10 nor the
      // cloned input supplied one.
      SetOutput(DA, 10, goo.Value.MobileFallback);
      // Outputs the custom properties as JSON read back from the model.
      SetOutput(DA, 11, goo.Value.GetCustomPropertiesJson());
    }
  }
}
