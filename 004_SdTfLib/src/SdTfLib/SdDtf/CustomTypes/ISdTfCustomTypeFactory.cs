/*
 * Creates the custom sdTF values: complex numbers, one- and two-dimensional intervals, and tree
 * paths.
 */
namespace ElviDex.Public.SdDtf.CustomTypes
{
  public interface ISdTfCustomTypeFactory
  {
    ISdTfComplex CreateComplex(double real, double imaginary);
    ISdTfInterval CreateInterval(double uMin, double uMax);
    ISdTfInterval2 CreateInterval2(double uMin, double uMax, double vMin, double vMax);
    ISdTfPath CreatePath(int[] indices);
  }
}
