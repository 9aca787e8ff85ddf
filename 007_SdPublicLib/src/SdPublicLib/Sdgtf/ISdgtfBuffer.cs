using ElviDex.Public.Misc;

namespace ElviDex.Public.Sdgtf
{
    /// <summary>
    /// The binary buffer of an sdgTF asset, which the accessors point into.
    /// </summary>
    public interface ISdgtfBuffer
    {
        global::System.IO.Stream Stream { get; }

        /// <summary>
        /// Appends the given data to the buffer.
        /// </summary>
        /// <returns>The start position of the data in the buffer.</returns>
        long Append(IByteArray data, int offset = 0, int count = -1);

        /// <summary>
        /// Pads the buffer with zeros to the next multiple of the divisor.
        /// </summary>
        /// <returns>The number of bytes added.</returns>
        uint FillToMultipleBytes(uint divisor);
    }
}
