namespace ElviDex.Public.SdDtf.CustomTypes
{
  /// <summary>
  /// implementation for complex number interface - used for grasshopper complex numbers
  /// </summary>
  public class SdTfComplex : ISdTfComplex
  {
    public SdTfComplex(double real, double imaginary)
    {
      Real = real;
      Imaginary = imaginary;
    }
    public double Real { get; set; }
    public double Imaginary { get; set; }

    public bool Equals(ISdTfComplex other)
    {
      return this.Real == other.Real && this.Imaginary == other.Imaginary;
    }
  }
}
