using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Converters;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Justification of an output or control container
  /// </summary>
  [JsonConverter(typeof(StringEnumConverter))]
  public enum AppBuilderContainerJustification
  {
    /// <summary>Unknown justification</summary>
    Unknown = 0,

    /// <summary>Bottom center</summary>
    [EnumMember(Value = "BC")]
    [Description("Bottom Center")]
    BOTTOM_CENTER,

    /// <summary>Bottom left</summary>
    [EnumMember(Value = "BL")]
    [Description("Bottom Left")]
    BOTTOM_LEFT,

    /// <summary>Bottom right</summary>
    [EnumMember(Value = "BR")]
    [Description("Bottom Right")]
    BOTTOM_RIGHT,

    /// <summary>Middle center</summary>
    [EnumMember(Value = "MC")]
    [Description("Middle Center")]
    MIDDLE_CENTER,

    /// <summary>Middle left</summary>
    [EnumMember(Value = "ML")]
    [Description("Middle Left")]
    MIDDLE_LEFT,

    /// <summary>Middle right</summary>
    [EnumMember(Value = "MR")]
    [Description("Middle Right")]
    MIDDLE_RIGHT,

    /// <summary>Top center</summary>
    [EnumMember(Value = "TC")]
    [Description("Top Center")]
    TOP_CENTER,

    /// <summary>Top left</summary>
    [EnumMember(Value = "TL")]
    [Description("Top Left")]
    TOP_LEFT,

    /// <summary>Top right</summary>
    [EnumMember(Value = "TR")]
    [Description("Top Right")]
    TOP_RIGHT,
  }

  /// <summary>
  /// Type of output or control container
  /// </summary>
  [JsonConverter(typeof(AppBuilderContainerTypeEnumConverter))]
  public enum AppBuilderContainerTypeEnum
  {
    /// <summary>Unknown</summary>
    Unknown,

    /// <summary>Top</summary>
    [EnumMember(Value = "top")]
    [Description("Top")]
    Top,

    /// <summary>Bottom</summary>
    [EnumMember(Value = "bottom")]
    [Description("Bottom")]
    Bottom,

    /// <summary>Left</summary>
    [EnumMember(Value = "left")]
    [Description("Left")]
    Left,

    /// <summary>Right</summary>
    [EnumMember(Value = "right")]
    [Description("Right")]
    Right,

    /// <summary>3D anchor</summary>
    [EnumMember(Value = "anchor3d")]
    [Description("3D Point")]
    Anchor3d,

    /// <summary>2D anchor</summary>
    [EnumMember(Value = "anchor2d")]
    [Description("Screen Point")]
    Anchor2d
  }

  /// <summary>
  /// Browser target for opening a URL
  /// </summary>
  [JsonConverter(typeof(AppBuilderOpenBrowserTargetEnumConverter))]
  public enum AppBuilderOpenBrowserTargetEnum
  {
    /// <summary>Unknown</summary>
    Unknown,

    /// <summary>Same tab</summary>
    [EnumMember(Value = "_self")]
    Self,

    /// <summary>New blank tab</summary>
    [EnumMember(Value = "_blank")]
    Blank,

    /// <summary>Parent tab</summary>
    [EnumMember(Value = "_parent")]
    Parent,

    /// <summary>Top tab</summary>
    [EnumMember(Value = "_top")]
    Top
  }

  /// <summary>
  /// Value list type
  /// </summary>
  [JsonConverter(typeof(StringEnumConverter))]
  public enum AppBuilderValueListType
  {
    /// <summary>Unknown</summary>
    Unknown,

    /// <summary>Dropdown</summary>
    [EnumMember(Value = "dropdown")]
    [Description("Dropdown")]
    Dropdown,

    /// <summary>Button flex</summary>
    [EnumMember(Value = "buttonflex")]
    [Description("Button Flex")]
    ButtonFlex,

    /// <summary>Button group</summary>
    [EnumMember(Value = "buttongroup")]
    [Description("Button Group")]
    ButtonGroup,

    /// <summary>Carousel</summary>
    [EnumMember(Value = "carousel")]
    [Description("Carousel")]
    Carousel,

    /// <summary>Chip group</summary>
    [EnumMember(Value = "chipgroup")]
    [Description("Chip Group")]
    ChipGroup,

    /// <summary>Color</summary>
    [EnumMember(Value = "color")]
    [Description("Color")]
    Color,

    /// <summary>Full width cards</summary>
    [EnumMember(Value = "fullwidthcards")]
    [Description("Full Width Cards")]
    FullWidthCards,

    /// <summary>Grid</summary>
    [EnumMember(Value = "grid")]
    [Description("Grid")]
    Grid,

    /// <summary>Image dropdown</summary>
    [EnumMember(Value = "imagedropdown")]
    [Description("Image Dropdown")]
    ImageDropdown,
  }

  /// <summary>
  /// Type of bar chart
  /// </summary>
  [JsonConverter(typeof(AppBuilderBarChartTypeEnumConverter))]
  public enum AppBuilderBarChartTypeEnum
  {
    /// <summary>Default</summary>
    [EnumMember(Value = "default")]
    Default,

    /// <summary>Stacked</summary>
    [EnumMember(Value = "stacked")]
    Stacked,

    /// <summary>Percent</summary>
    [EnumMember(Value = "percent")]
    Percent,

    /// <summary>Waterfall</summary>
    [EnumMember(Value = "waterfall")]
    Waterfall
  }

  /// <summary>
  /// Type of grid in a chart
  /// </summary>
  [JsonConverter(typeof(AppBuilderChartGridTypeEnumConverter))]
  public enum AppBuilderChartGridTypeEnum
  {
    /// <summary>None</summary>
    [EnumMember(Value = "none")]
    None,

    /// <summary>X</summary>
    [EnumMember(Value = "x")]
    X,

    /// <summary>Y</summary>
    [EnumMember(Value = "y")]
    Y,

    /// <summary>XY</summary>
    [EnumMember(Value = "xy")]
    XY
  }

  /// <summary>
  /// Type of line chart
  /// </summary>
  [JsonConverter(typeof(AppBuilderLineChartStyleEnumConverter))]
  public enum AppBuilderLineChartStyleEnum
  {
    /// <summary>Bump</summary>
    [EnumMember(Value = "bump")]
    Bump,

    /// <summary>Linear</summary>
    [EnumMember(Value = "linear")]
    Linear,

    /// <summary>Natural</summary>
    [EnumMember(Value = "natural")]
    Natural,

    /// <summary>Monotone</summary>
    [EnumMember(Value = "monotone")]
    Monotone,

    /// <summary>Step</summary>
    [EnumMember(Value = "step")]
    Step,

    /// <summary>Step before</summary>
    [EnumMember(Value = "stepBefore")]
    StepBefore,

    /// <summary>Step after</summary>
    [EnumMember(Value = "stepAfter")]
    StepAfter
  }

  /// <summary>
  /// Type of round chart
  /// </summary>
  [JsonConverter(typeof(AppBuilderRoundChartStyleTypeEnumConverter))]
  public enum AppBuilderRoundChartStyleTypeEnum
  {
    /// <summary>Donut</summary>
    [EnumMember(Value = "donut")]
    Donut,

    /// <summary>Pie</summary>
    [EnumMember(Value = "pie")]
    Pie
  }
}
