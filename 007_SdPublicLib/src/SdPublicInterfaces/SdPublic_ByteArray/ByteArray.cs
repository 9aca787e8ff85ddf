/*
 * Wraps a byte array; Length reads it directly, so a null array makes Length throw.
 */
namespace ElviDex.Public.Misc
{
    public class ByteArray : IByteArray
    {
        public ByteArray(byte[] bytes)
        {
            Bytes = bytes;
        }


        public byte[] Bytes { get; private set; }
        public int Length { get { return Bytes.Length; } }
    }
}
