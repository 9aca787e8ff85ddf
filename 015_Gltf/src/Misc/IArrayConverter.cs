/*
 * Declares packing a typed array into a byte array with a length, given the bytes per element and
 * the source and destination offsets. A float overload needs no element size.
 */
namespace ElviDex.Public.Misc
{
    public interface IArrayConverter
    {
        IByteArray ConvertToByteArray<T>(T[] array, int bytesPerElement, int srcOffset = 0, int dstOffset = 0);
        IByteArray ConvertToByteArray(float[] array, int srcOffset = 0, int dstOffset = 0);
    }

    public interface IByteArray
    {
        byte[] Bytes { get; }
        int Length { get; }
    }
}
