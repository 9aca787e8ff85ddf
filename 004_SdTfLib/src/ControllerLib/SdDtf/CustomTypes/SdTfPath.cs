namespace ElviDex.Public.SdDtf.CustomTypes
{
  /// <summary>
  /// implementation of path interface - used for complex grasshopper data trees
  /// </summary>
  public class SdTfPath : ISdTfPath
  {
    public SdTfPath(int[] indices)
    {
      Indices = indices;
    }
    public int[] Indices { get; private set; }

    public bool Equals(ISdTfPath other)
    {
      if (this.Indices.Length != other.Indices.Length)
        return false;
      for (int i = 0; i < this.Indices.Length; i++)
      {
        if (this.Indices[i] != other.Indices[i])
          return false;
      }
      return true;
    }
  }
}
