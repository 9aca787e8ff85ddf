/*
 * Copies the raw bytes of a primitive array into a new buffer and wraps it as a byte array, with
 * both offsets counted in bytes.
 */
namespace ElviDex.Public.Misc
{
    public class ArrayConverterSingleton : IArrayConverter
    {
        public IByteArray ConvertToByteArray<T>(T[] array, int bytesPerElement, int srcOffset = 0, int dstOffset = 0)
        {
            // Example: three floats with srcOffset 4 and dstOffset 2 give numBytes 8 and a 10-byte
            // buffer whose first two bytes stay zero.
            var numBytes    = bytesPerElement * array.Length - srcOffset;
            var bytes       = new byte[numBytes + dstOffset];

            System.Buffer.BlockCopy(array, srcOffset, bytes, dstOffset, numBytes);

            return new ByteArray(bytes);
        }

        public IByteArray ConvertToByteArray(float[] array, int srcOffset = 0, int dstOffset = 0)
        {
            return ConvertToByteArray<float>(array, sizeof(float), srcOffset, dstOffset);
        }
    }
}
