/*
 * Accumulates bytes in an in-memory stream, appending each chunk at the end and returning the
 * offset where it starts. It can also pad with zero bytes so the total length becomes a multiple
 * of a given size.
 */
namespace ElviDex.Public.Sdgtf
{
    internal class SdgtfBuffer : ISdgtfBuffer
    {
        public SdgtfBuffer()
        {
            Stream = new global::System.IO.MemoryStream();
        }


        public global::System.IO.Stream Stream { get; private set; }

        public long ByteLength { get => Stream.Length; }

        /// <summary>
        /// Appends the given data to the buffer, and returns the start position of the data in the body buffer.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public long Append(byte[] data, int offset, int count)
        {
            // The length is read before writing, so it is the new chunk's start offset. Seeking to
            // the end keeps appends contiguous even if the stream position was moved.
            var fPos = ByteLength;
            Stream.Seek(0, global::System.IO.SeekOrigin.End);
            Stream.Write(data, offset, count);
            return fPos;
        }
        public long Append(Misc.IByteArray data, int offset = 0, int count = -1)
        {
            var fPos = ByteLength;
            Stream.Seek(0, global::System.IO.SeekOrigin.End);
            // A negative count writes data.Length bytes.
            Stream.Write(data.Bytes, offset, (count >= 0 ? count : data.Length));
            return fPos;
        }

        public uint FillToMultipleBytes(uint divisor)
        {
            // The outer modulo turns a full divisor into zero. For example, length 10 with divisor
            // 4 gives (4-2)%4 = 2 zero bytes, and length 12 gives (4-0)%4 = 0.
            var fFillBytes = (divisor - (uint)( ByteLength % divisor)) % divisor;
            if(fFillBytes > 0)
            {
                var fZeros = new byte[fFillBytes];
                Append(fZeros, 0, (int)fFillBytes);
            }
            return fFillBytes;
        }
    }
}
