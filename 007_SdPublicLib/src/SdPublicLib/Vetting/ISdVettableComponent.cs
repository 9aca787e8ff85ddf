namespace ElviDex.Public.Vetting
{
  /// <summary>
  /// A component that reports its errors and warnings for the model check.
  /// </summary>
  public interface ISdVettableComponent
  {
    ISdVettingReport Vet();
  }
}
