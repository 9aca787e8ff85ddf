/*
 * Optional string parameter whose values must name a member of AppBuilderContainerJustification.
 * One static EnumParser serves the whole class. It validates each string collected by any instance
 * and supplies the option list for the description and the context menu. After collection, each
 * string that fails to parse puts an error on the parameter. The right-click menu links to the
 * container props component and, on inputs, offers one persistent-value item per valid option.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Grasshopper.Menu;
using ElviDex.SDK.Util;
using DalraDor.Components.AppBuilder;
using DalraDor.Models.AppBuilder;
using System;
using System.Collections.Generic;

namespace DalraDor.ParameterComponents.AppBuilder
{
  public class AppBuilderContainerJustificationParam : Param_String
  {
    private static readonly EnumParser<AppBuilderContainerJustification> _parser = new EnumParser<AppBuilderContainerJustification>(
      AppBuilderContainerJustification.Unknown,
      "or"
    );

    /// <summary>
    /// The doubled braces survive interpolation as a literal {0}, so this stays a string.Format
    /// template while the option list is baked in now.
    /// </summary>
    public static readonly string ErrorInvalidNameFormat = $@"The justification ""{{0}}"" is not one of the predefined ones ({_parser.ValidOptionsString})." ;

    public override Guid ComponentGuid => new Guid("7C3A8241-7D42-4D9A-B51E-FC39A17462B1");

    public override GH_Exposure Exposure => GH_Exposure.hidden;

    public AppBuilderContainerJustificationParam()
    {
      Name = "Justification";
      NickName = "J";

      Category = "ElviDex";
      SubCategory = "AppBuilder";

      Optional = true;

      UpdateDescription();
    }

    /// <summary>
    /// Public and static, so a string can be checked with the same parser and messages without a
    /// parameter instance.
    /// </summary>
    public static bool TryParseJustificationEnum(string justificationStr, out AppBuilderContainerJustification justificationEnum, out string errorMessage)
    {
      return _parser.TryParse(justificationStr, "The justification \"{0}\" is not one of the predefined ones ({1}).", "Provide a justification.", out justificationEnum, out errorMessage);
    }

    protected override void OnVolatileDataCollected()
    {
      base.OnVolatileDataCollected();

      // Checking only reports errors and leaves the data as it is. Non-string goo and strings with
      // a null Value are skipped.
      foreach (IGH_Goo igh_Goo in this.VolatileData.AllData(true))
      {
        if (igh_Goo is GH_String gh_String &&
          gh_String.Value != null &&
          !TryParseJustificationEnum(gh_String.Value, out AppBuilderContainerJustification _, out string errorMessage))
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, errorMessage);
        }
      }
    }

    private void UpdateDescription()
    {
      Description = $"The justification of the container. Options are: {_parser.ValidOptionsString}.\n" +
        "\n" +
        "Right-click this parameter to access the ElviDex Helpers with predefined options.";
    }

    private IEnumerable<IContextMenuComponentInfo> SourceTargetComponents =>
      new List<IContextMenuComponentInfo>()
      {
        SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(typeof(AppBuilderContainerPropsComponent), ComponentConnectionKind.Input)
      };

    public override void AppendAdditionalMenuItems(System.Windows.Forms.ToolStripDropDown menu)
    {
      base.AppendAdditionalMenuItems(menu);

      SdForGhIocContainer.GhParamContextMenuBuilder.BuildMenu(
          this,
          menu,
          null,
          SourceTargetComponents
        );

      // Output parameters get only the component links. The preset items are added to inputs
      // alone.
      if (Kind != GH_ParamKind.input)
        return;

      string currentValue = PersistentDataMenuHelpers.GetCurrentPersistentString(this);

      foreach (KeyValuePair<AppBuilderContainerJustification, string> keyValuePair in _parser.ValidEnumDescriptionsDict)
      {
        // The stored value is the member name lower-cased, so a member named Center would store
        // "center". The item is ticked only when the current persistent string matches it exactly,
        // so "Center" typed by hand shows no tick.
        string memberValue = keyValuePair.Key.ToString().ToLower();
        menu.AppendPersistentStringMenuItem(keyValuePair.Value, this, memberValue, currentValue == memberValue);
      }
    }
  }
}
