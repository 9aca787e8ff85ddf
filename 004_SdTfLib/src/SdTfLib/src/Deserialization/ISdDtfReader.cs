/*
 * Reads an sdTF asset from a file path or a stream.
 */
using System.IO;

namespace ElviDex.Public.SdDtf.Reader
{
  public interface ISdDtfReader
  {
    ISdDtfAsset ReadFromFile(string filePath);
    ISdDtfAsset ReadFromStream(Stream stream);
  }
}
