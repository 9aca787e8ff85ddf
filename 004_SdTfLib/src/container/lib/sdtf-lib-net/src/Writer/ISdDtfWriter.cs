/*
 * Writes an sdTF asset to a new stream, to a file or to a given stream.
 */
using System.IO;
using ElviDex.Public.SdDtf.Factory;

namespace ElviDex.Public.SdDtf.Writer
{
  public interface ISdDtfWriter
  {
    string GeneratorName { get; }
    /// <summary>
    /// The short overloads take no factory or options; the others take both.
    /// </summary>
    Stream CreateStream(ISdDtfAsset asset);
    Stream CreateStream(ISdDtfAsset asset, ISdDtfComponentFactory factory, ISdDtfSerializationOptionsReadOnly options);
    long WriteToFile(ISdDtfAsset asset, string filePath);
    long WriteToFile(ISdDtfAsset asset, ISdDtfComponentFactory factory, ISdDtfSerializationOptionsReadOnly options, string filePath);
    long WriteToStream(ISdDtfAsset asset, ISdDtfComponentFactory factory, ISdDtfSerializationOptionsReadOnly options, Stream outStream);
  }
}
