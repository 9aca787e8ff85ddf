namespace DalraDor.ParameterComponents.AppBuilder
{
  /// <summary>
  /// Menu type for CSS units
  /// </summary>
  public enum AppBuilderCssUnitMenuType
  {
    None = 0,
    /// <summary>X position</summary>
    PositionX,
    /// <summary>Y position</summary>
    PositionY,
    /// <summary>Size</summary>
    Size,
  }
}
