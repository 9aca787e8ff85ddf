/*
 * Optional string parameter whose values must name a member of AppBuilderValueListType, checked by
 * one static EnumParser shared by every instance. The parser's option list fills the description.
 * On inputs it also fills right-click items that write the chosen value as persistent data, next
 * to a link to the value list settings component. No check runs on collected data here; callers
 * validate through TryParseTypeEnum.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using ElviDex.Public.Grasshopper.Menu;
using ElviDex.SDK.Util;
using DalraDor.Components.AppBuilder;
using DalraDor.Models.AppBuilder;
using System;
using System.Collections.Generic;

namespace DalraDor.ParameterComponents.AppBuilder
{
  public class AppBuilderValueListTypeParam : Param_String
  {
    private static readonly EnumParser<AppBuilderValueListType> _parser = new EnumParser<AppBuilderValueListType>(
      AppBuilderValueListType.Unknown,
      "or"
    );

    /// <summary>
    /// The doubled braces leave a literal {0} after interpolation, so the string remains a format
    /// template with the options already filled in.
    /// </summary>
    public static readonly string ErrorInvalidTypeFormat = $@"The type ""{{0}}"" is not one of the predefined ones ({_parser.ValidOptionsString})." ;

    public override Guid ComponentGuid => new Guid("A3C72F9E-5B14-4E8A-9C31-D47F6E2A1B05");

    public override GH_Exposure Exposure => GH_Exposure.hidden;

    public static bool TryParseTypeEnum(string typeStr, out AppBuilderValueListType typeEnum, out string errorMessage)
    {
      return _parser.TryParse(typeStr, "The type \"{0}\" is not one of the predefined ones ({1}).", "Provide a type.", out typeEnum, out errorMessage);
    }

    public AppBuilderValueListTypeParam()
    {
      Name = "Type";
      NickName = "T";

      Category = "ElviDex";
      // The leading zero-width space makes this text differ from plain "App Builder" while looking
      // the same. That changes where Grasshopper groups and sorts this subcategory.
      SubCategory = "\u200BApp Builder";

      Optional = true;

      UpdateDescription();
    }

    private void UpdateDescription()
    {
      Description = $"Visualization type for the value list. Options are: {_parser.ValidOptionsString}.\n" +
        "\n" +
        "Right-click this parameter to access the ElviDex Helpers with predefined options.";
    }

    private IEnumerable<IContextMenuComponentInfo> SourceTargetComponents =>
      new List<IContextMenuComponentInfo>()
      {
        SdForGhIocContainer.GhParamContextMenuBuilder.CreateComponentInfo(typeof(AppBuilderParamSettingsValueListSettingsComponent), ComponentConnectionKind.Input)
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

      // Outputs get only the component link, and the preset items are added to inputs alone.
      if (Kind != GH_ParamKind.input)
        return;

      string currentValue = PersistentDataMenuHelpers.GetCurrentPersistentString(this);

      foreach (KeyValuePair<AppBuilderValueListType, string> keyValuePair in _parser.ValidEnumDescriptionsDict)
      {
        // Items store the enum's member-value string rather than its lower-cased name. The tick
        // shows only when the current persistent string equals that value exactly.
        string memberValue = keyValuePair.Key.GetEnumMemberValue();
        menu.AppendPersistentStringMenuItem(keyValuePair.Value, this, memberValue, currentValue == memberValue);
      }
    }
  }
}
