/*
 * Reads a binary asset laid out as a 20-byte header of five 4-byte fields, then a JSON section,
 * then a binary payload. ReadFromStream checks the header, parses the JSON, and wraps the
 * remaining bytes as a sub-stream. It then has a factory-created asset load itself from both.
 * ReadFromFile first copies the whole file into memory.
 */
using System;
using System.IO;
using System.Text;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Factory;

namespace ElviDex.Public.SdDtf.Reader
{
  public class SdDtfReaderSingleton : ISdDtfReader
  {
    public SdDtfReaderSingleton(ISdDtfComponentFactory componentFactory)
    {
      ComponentFactory = componentFactory;
    }

    private ISdDtfComponentFactory ComponentFactory { get; set; }

    public ISdDtfAsset ReadFromFile(string filePath)
    {
      var memoryStream = ReadSdDtfFile(filePath);
      return ReadFromStream(memoryStream);
    }

    public ISdDtfAsset ReadFromStream(Stream stream)
    {
      if (ReadMagic(stream) != "sdtf")
      {
        throw new ArgumentException("Not a binary SdDtf asset");
      }
      // The header fields are read one after another from the current position (start -1), so
      // their order is fixed: a skipped field, the total length, the JSON length, and a field that
      // must be 0.
      ReadUInt(stream, -1);


      var completeLength = ReadUInt(stream, -1);
      var curLength = ReadUInt(stream, -1);
      if (ReadUInt(stream, -1) != 0)
      {
        throw new ArgumentException("Unexpected format for content");
      }
      JObject jObject = JObject.Parse(ReadContent(stream, curLength));

      // The 20 header bytes come before the JSON. With a total length of 1000 and a JSON length of
      // 300, the payload begins at byte 320 and runs for 680 bytes.
      var payloadStart = curLength + 20;
      var payloadLength = completeLength - payloadStart;
      Stream binarySdDtfBuffer = new SubStream(stream, payloadStart, payloadLength);
      var asset = ComponentFactory.CreateAsset(null);
      asset.LoadFromJObject(jObject, binarySdDtfBuffer, ComponentFactory);
      return asset;
    }

    private static string ReadMagic(Stream memoryStream)
    {
      byte[] magicBuffer = new byte[4];
      if (4 != memoryStream.Read(magicBuffer, 0, 4))
      {
        throw new ArgumentException("Could not read magic from stream");
      }
      return Encoding.ASCII.GetString(magicBuffer);
    }

    /// <summary>
    /// A start of zero or more seeks to that offset first. The four bytes are decoded by
    /// BitConverter in the machine's byte order.
    /// </summary>
    private UInt32 ReadUInt(Stream stream, int start = -1)
    {
      if (start >= 0)
      {
        if (!stream.CanSeek)
        {
          throw new ArgumentException("Stream does not support seeking");
        }
        stream.Seek(start, SeekOrigin.Begin);
      }
      byte[] magicBuffer = new byte[4];
      if (4 != stream.Read(magicBuffer, 0, 4))
      {
        throw new ArgumentException("Could not read magic from stream");
      }
      return BitConverter.ToUInt32(magicBuffer, 0);
    }

    private string ReadContent(Stream stream, uint contentLength)
    {
      byte[] buffer = new byte[contentLength];

      // Stream.Read may return fewer bytes than requested, so the read loops. At end of stream it
      // stops early, and any unread bytes stay zero.
      int bytesToRead = (int)contentLength;
      int dstOffset = 0;
      // Read loop
      while (bytesToRead > 0)
      {
        int readCount = stream.Read(buffer, dstOffset, bytesToRead);
        if (readCount == 0)
        {
          break;
        }
        dstOffset += readCount;
        bytesToRead -= readCount;
      }
      return Encoding.UTF8.GetString(buffer);
    }

    private Stream ReadSdDtfFile(string filepath)
    {
      var memoryStream = new MemoryStream();
      using (FileStream fstream = File.OpenRead(filepath))
      {
        byte[] buffer = new byte[fstream.Length];

        int bytesToRead = (int)fstream.Length;
        int dstOffset = 0;
        // Read loop
        while (bytesToRead > 0)
        {
          int readCount = fstream.Read(buffer, dstOffset, bytesToRead);
          if (readCount == 0)
          {
            break;
          }
          dstOffset += readCount;
          bytesToRead -= readCount;
        }

        bytesToRead = buffer.Length;
        memoryStream.Write(buffer, 0, bytesToRead);
      }
      // The stream is rewound so that ReadFromStream reads the magic starting from the first byte.
      memoryStream.Seek(0, SeekOrigin.Begin);
      return memoryStream;
    }
  }
}
