/*
 * Holds the subcategory and display name strings used for components. Each value starts with a run
 * of zero-width space characters (U+200B), which do not show in the label but make the strings
 * differ in length and content. In SubCategoryNames the run gets shorter with each later constant,
 * down to a single one for APPBUILDER.
 */
namespace DalraDor
{
  public static class SubCategoryNames
  {
    public const string INPUTS = "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BInputs";
    public const string OUTPUTS = "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BOutputs";
    public const string DISPLAY = "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BDisplay";
    public const string TEXTURES = "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BTextures";
    public const string IMAGES = "\u200B\u200B\u200B\u200B\u200B\u200B\u200BImages";
    public const string JSON = "\u200B\u200B\u200B\u200B\u200B\u200BJSON";
    public const string ANIMATION = "\u200B\u200B\u200B\u200BAnimations";
    public const string SHAPEWAYS = "\u200B\u200B\u200BShapeways";
    public const string EXTRA = "\u200B\u200BExtra";
    public const string APPBUILDER = "\u200BApp Builder";
  }

  /// <summary>
  /// Definition of some component name constants
  /// </summary>
  public static class DisplayNames
  {
    /// <summary>
    /// The runs in DisplayNames follow no declaration order; SIMPLEMAT has the longest run and
    /// LEGACY_MATERIAL a single character.
    /// </summary>
    public const string SIMPLEMAT = "\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200B\u200BPreset Material";
    public const string LEGACY_MATERIAL = "\u200BLegacy Material";
    public const string GLTF2MAT = "\u200B\u200B\u200B\u200B\u200BglTF 2.0 Material";
    public const string DISPLAY = "\u200B\u200B\u200B\u200B\u200B\u200B\u200BglTF 2.0 Display";
    public const string DISPLAYEXT = "\u200B\u200B\u200B\u200B\u200B\u200BExternal Display";
    public const string LEGACY_DISPLAY = "\u200B\u200B\u200B\u200BLegacy Display";

  }
}
