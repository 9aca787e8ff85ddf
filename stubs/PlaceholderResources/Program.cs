// Writes a .resources file (the format .NET Framework's and Mono's ResourceReader read) in which every named resource is
// the same blank 24x24 bitmap: usage PlaceholderResources <file.resources> <name>...
// A bitmap resource is stored as the binary serialization (MS-NRBF) of System.Drawing.Bitmap, whose one member "Data"
// holds the image file (PNG); that record is written here directly, as this runtime has no BinaryFormatter.
using System.IO.Compression;
using System.Resources;
using System.Text;

const string BitmapType = "System.Drawing.Bitmap, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";
var target = args[0];
var bitmap = SerializedBitmap(BlankPng(24, 24));

Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(target)));
using (var writer = new ResourceWriter(target))
{
    foreach (var name in args.Skip(1))
        writer.AddResourceData(name, BitmapType, bitmap);
    writer.Generate();
}

// A PNG of transparent pixels (RGBA, no filter).
static byte[] BlankPng(int width, int height)
{
    var pixels = new MemoryStream();
    using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
        zlib.Write(new byte[height * (1 + 4 * width)]);

    var png = new MemoryStream();
    png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A });
    var header = new MemoryStream();
    header.Write(BigEndian(width)); header.Write(BigEndian(height));
    header.Write(new byte[] { 8, 6, 0, 0, 0 }); // 8 bits, RGBA, deflate, no filter, no interlace
    Chunk(png, "IHDR", header.ToArray());
    Chunk(png, "IDAT", pixels.ToArray());
    Chunk(png, "IEND", Array.Empty<byte>());
    return png.ToArray();
}

static void Chunk(Stream png, string type, byte[] data)
{
    var typeAndData = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
    png.Write(BigEndian(data.Length));
    png.Write(typeAndData);
    png.Write(BigEndian((int)Crc32(typeAndData)));
}

static byte[] BigEndian(int value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

static uint Crc32(byte[] bytes)
{
    var crc = 0xFFFFFFFFu;
    foreach (var b in bytes)
    {
        crc ^= b;
        for (int k = 0; k < 8; k++)
            crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
    }
    return ~crc;
}

// System.Drawing.Bitmap serialized: header, its library, the class with one member "Data" (a byte array), the array.
static byte[] SerializedBitmap(byte[] image)
{
    var stream = new MemoryStream();
    var w = new BinaryWriter(stream, Encoding.UTF8);
    w.Write((byte)0); w.Write(1); w.Write(-1); w.Write(1); w.Write(0);             // SerializationHeaderRecord
    w.Write((byte)12); w.Write(2); w.Write(BitmapType.Substring(BitmapType.IndexOf(',') + 2)); // BinaryLibrary 2
    w.Write((byte)5); w.Write(1); w.Write("System.Drawing.Bitmap"); w.Write(1); w.Write("Data"); // ClassWithMembersAndTypes 1
    w.Write((byte)7); w.Write((byte)2); w.Write(2);                                  // member: primitive array of bytes; library 2
    w.Write((byte)9); w.Write(3);                                                    // its value: reference to object 3
    w.Write((byte)15); w.Write(3); w.Write(image.Length); w.Write((byte)2); w.Write(image); // ArraySinglePrimitive 3
    w.Write((byte)11);                                                               // MessageEnd
    return stream.ToArray();
}
