namespace DalraDor
{
  /// <summary>
  /// The Grasshopper tab of the components.
  /// </summary>
  public static class GhTabNames
  {
    public const string GH_TAB_ELVIDEX = "ElviDex";
  }

  /// <summary>
  /// The panels (subcategories) of the tab, as <see cref="SubCategoryNames"/> holds them.
  /// </summary>
  public static class GhPanelNames
  {
    public const string GH_PANEL_ELVIDEX_OUTPUTS = SubCategoryNames.OUTPUTS;
    public const string GH_PANEL_ELVIDEX_TEXTURE = SubCategoryNames.TEXTURES;
  }

  /// <summary>
  /// Names of the input components.
  /// </summary>
  public static class GhInputComponentNames
  {
    public const string GH_INPUT_COMPONENT_DISPLAY_EXTERNAL_GEOMETRY_NAME = DisplayNames.DISPLAYEXT;
    public const string GH_INPUT_COMPONENT_DISPLAY_EXTERNAL_GEOMETRY_NICKNAME = "SDDisplayExternal";
    public const string GH_INPUT_COMPONENT_DISPLAY_EXTERNAL_GEOMETRY_DESCRIPTION = "Display external geometry, a glTF file given by its URL, in ElviDex's viewer.\n\nChange the nickname of this component to create a named output, which can be used in ElviDex's viewer API.";
  }

  /// <summary>
  /// Names of the input components' parameters.
  /// </summary>
  public static class GhInputComponentParamNames
  {
    public const string GH_INPUT_COMPONENT_PARAM_MATERIAL = "ElviDexMaterial";
  }

  /// <summary>
  /// Picks the subcategory (panel) of the tab a component or parameter shows in.
  /// </summary>
  public static class GhSelectSubCategorySwitch
  {
    public static string AppBuilder() => SubCategoryNames.APPBUILDER;
  }
}
