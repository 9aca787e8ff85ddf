namespace ElviDex.Public.SdDtf
{
  public interface ISdDtfPropertyId
  {
    /// <summary>
    /// Index of the component in its top-level list of the asset; -1 if not numbered.
    /// </summary>
    int Serial { get; set; }
  }
}
