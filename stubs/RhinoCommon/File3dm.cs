// Stand-in for RhinoCommon's File3dm (Rhino.FileIO): a model's objects in memory, written to and read from bytes or a
// file. The bytes are this stand-in's own serialisation of its geometry (not the openNURBS .3dm format), so only the
// stand-in reads them back.
using System.Runtime.Serialization.Formatters.Binary;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.FileIO
{
  public class File3dmWriteOptions
  {
    public int Version { get; set; } = 8;
  }

  [Serializable]
  public class File3dmObject
  {
    internal File3dmObject(GeometryBase geometry, ObjectAttributes attributes) { Geometry = geometry; Attributes = attributes; }
    public GeometryBase Geometry { get; }
    public ObjectAttributes Attributes { get; }
    public Guid Id => Attributes.ObjectId;
  }

  [Serializable]
  public class File3dmObjectTable : IEnumerable<File3dmObject>
  {
    readonly List<File3dmObject> m_items = new List<File3dmObject>();
    public File3dmObject FindId(Guid id) => m_items.FirstOrDefault(o => o.Id == id);
    public Guid Add(GeometryBase geometry, ObjectAttributes attributes)
    {
      if (geometry == null) return Guid.Empty;
      var a = attributes?.Duplicate() ?? new ObjectAttributes();
      if (a.ObjectId == Guid.Empty) a.ObjectId = Guid.NewGuid();
      m_items.Add(new File3dmObject(geometry.Duplicate(), a));
      return a.ObjectId;
    }
    public Guid AddPoint(Point3d point) => Add(new Point(point), null);
    public Guid AddCurve(Curve curve) => Add(curve, null);
    public Guid AddSurface(Surface surface) => Add(surface, null);
    public Guid AddBrep(Brep brep) => Add(brep, null);
    public Guid AddMesh(Mesh mesh) => Add(mesh, null);
    public Guid AddSubD(SubD subd) => Add(subd, null);
    public IEnumerator<File3dmObject> GetEnumerator() => m_items.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public class File3dm : IDisposable
  {
    static readonly byte[] Magic = System.Text.Encoding.ASCII.GetBytes("ElviDex stand-in File3dm 1\n");
    public File3dm() { Objects = new File3dmObjectTable(); }
    File3dm(File3dmObjectTable objects) { Objects = objects; }
    public File3dmObjectTable Objects { get; }
    public int ArchiveVersion { get; private set; } = 8;

    public byte[] ToByteArray() => ToByteArray(new File3dmWriteOptions());
    public byte[] ToByteArray(File3dmWriteOptions options)
    {
      using (var ms = new MemoryStream())
      {
        ms.Write(Magic, 0, Magic.Length);
        var w = new BinaryWriter(ms); w.Write(options?.Version ?? 8); w.Flush();
        new BinaryFormatter().Serialize(ms, Objects);
        return ms.ToArray();
      }
    }
    public static File3dm FromByteArray(byte[] bytes)
    {
      if (bytes == null || bytes.Length < Magic.Length + 4 || !bytes.Take(Magic.Length).SequenceEqual(Magic)) return null;
      using (var ms = new MemoryStream(bytes, Magic.Length, bytes.Length - Magic.Length))
      {
        var version = new BinaryReader(ms).ReadInt32();
        return new File3dm((File3dmObjectTable)new BinaryFormatter().Deserialize(ms)) { ArchiveVersion = version };
      }
    }
    public bool Write(string path, int version) => Write(path, new File3dmWriteOptions { Version = version });
    public bool Write(string path, File3dmWriteOptions options) { File.WriteAllBytes(path, ToByteArray(options)); return true; }
    public static File3dm Read(string path) => File.Exists(path) ? FromByteArray(File.ReadAllBytes(path)) : null;
    public void Dispose() { }
  }
}
