namespace ElviDex.Public.Vetting
{
  /// <summary>
  /// Where a runtime message shows: on the Grasshopper component (GH) or in the vetting panel (IDE).
  /// </summary>
  public enum SdRuntimeMessageOrigin
  {
    GH_RUNTIME,
    IDE_RUNTIME
  }
}
