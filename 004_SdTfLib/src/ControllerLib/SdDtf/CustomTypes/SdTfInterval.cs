namespace ElviDex.Public.SdDtf.CustomTypes
{
  /// <summary>
  /// implementation of an Interval type holding a min/max interval - used for complex grasshopper intervals
  /// </summary>
  public class SdTfInterval : ISdTfInterval
  {
    public SdTfInterval()
    {
      Min = 0;
      Max = 1;
    }

    public SdTfInterval(double min, double max)
    {
      Min = min;
      Max = max;
    }

    public double Min { get; private set; }
    public double Max { get; private set; }
    public bool IsValid { get { return Min <= Max; } }

    public bool Equals(ISdTfInterval other)
    {
      return this.Min == other.Min && this.Max == other.Max;
    }
  }
}
