namespace ElviDex.Public.Sdgtf
{
    /// <summary>
    /// An sdgTF asset: the geometries, their accessors and the buffer they point into.
    /// </summary>
    public interface ISdgtfAsset
    {
        /// <summary>
        /// The binary sdgTF file: the header ("sdgTF", version, total length, JSON length and type), the JSON part padded
        /// with spaces to 4 bytes, then the buffer.
        /// </summary>
        global::System.IO.Stream CreateBinarySdgtf();
    }
}
