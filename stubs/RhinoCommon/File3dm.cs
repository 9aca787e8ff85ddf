// Stand-in for RhinoCommon's File3dm (Rhino.FileIO): a model's objects and layers in memory, written to and read from
// bytes or a file. The bytes are this stand-in's own serialisation of its geometry (not the openNURBS .3dm format), so only the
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

  /// <summary>The model's layers, each under its full path (nested layers are kept by their full path).</summary>
  [Serializable]
  public class File3dmLayerTable : IEnumerable<Layer>
  {
    readonly List<Layer> m_items = new List<Layer>();
    public int Count => m_items.Count;
    public Layer FindIndex(int index) => index >= 0 && index < m_items.Count ? m_items[index] : null;
    public void Add(Layer layer)
    {
      var copy = new Layer { Name = layer.FullPath, Color = layer.Color, PlotColor = layer.PlotColor, PlotWeight = layer.PlotWeight };
      copy.Index = m_items.Count;
      m_items.Add(copy);
    }
    public IEnumerator<Layer> GetEnumerator() => m_items.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public class File3dm : IDisposable
  {
    static readonly byte[] Magic = System.Text.Encoding.ASCII.GetBytes("ElviDex stand-in File3dm 1\n");
    public File3dm() { Objects = new File3dmObjectTable(); AllLayers = new File3dmLayerTable(); }
    File3dm(File3dmObjectTable objects, File3dmLayerTable layers) { Objects = objects; AllLayers = layers; }
    public File3dmObjectTable Objects { get; }
    public File3dmLayerTable AllLayers { get; }

    /// <summary>Adds a document's object with its layer (as Rhino writes the layers its objects are on).</summary>
    internal Guid AddObject(RhinoDoc source, GeometryBase geometry, ObjectAttributes attributes)
    {
      var a = attributes.Duplicate();
      var layer = source.Layers.FindIndex(a.LayerIndex);
      if (layer != null)
      {
        var known = AllLayers.FirstOrDefault(l => l.Name == layer.FullPath);
        if (known == null) { AllLayers.Add(layer); known = AllLayers.FindIndex(AllLayers.Count - 1); }
        a.LayerIndex = known.Index;
      }
      return Objects.Add(geometry, a);
    }

    /// <summary>Adds the model's objects to a document (as Rhino imports): their layers found by full path or added.</summary>
    internal List<Guid> AddTo(RhinoDoc doc)
    {
      var ids = new List<Guid>();
      foreach (var o in Objects)
      {
        var a = o.Attributes.Duplicate();
        var layer = AllLayers.FindIndex(a.LayerIndex);
        if (layer != null)
        {
          var index = doc.Layers.FindByFullPath(layer.Name, -1);
          a.LayerIndex = index >= 0 ? index : doc.Layers.Add(new Layer { Name = layer.Name, Color = layer.Color, PlotColor = layer.PlotColor, PlotWeight = layer.PlotWeight });
        }
        ids.Add(doc.Objects.Add(o.Geometry, a));
      }
      return ids;
    }
    public int ArchiveVersion { get; private set; } = 8;

    public byte[] ToByteArray() => ToByteArray(new File3dmWriteOptions());
    public byte[] ToByteArray(File3dmWriteOptions options)
    {
      using (var ms = new MemoryStream())
      {
        ms.Write(Magic, 0, Magic.Length);
        var w = new BinaryWriter(ms); w.Write(options?.Version ?? 8); w.Flush();
        new BinaryFormatter().Serialize(ms, Objects);
        new BinaryFormatter().Serialize(ms, AllLayers);
        return ms.ToArray();
      }
    }
    public static File3dm FromByteArray(byte[] bytes)
    {
      if (bytes == null || bytes.Length < Magic.Length + 4 || !bytes.Take(Magic.Length).SequenceEqual(Magic)) return null;
      using (var ms = new MemoryStream(bytes, Magic.Length, bytes.Length - Magic.Length))
      {
        var version = new BinaryReader(ms).ReadInt32();
        var objects = (File3dmObjectTable)new BinaryFormatter().Deserialize(ms);
        return new File3dm(objects, (File3dmLayerTable)new BinaryFormatter().Deserialize(ms)) { ArchiveVersion = version };
      }
    }
    public bool Write(string path, int version) => Write(path, new File3dmWriteOptions { Version = version });
    /// <summary>
    /// In this stub the result is always true and a failed file write surfaces as an exception from
    /// File.WriteAllBytes; RhinoCommon reports failure through the returned bool.
    /// </summary>
    public bool Write(string path, File3dmWriteOptions options) { File.WriteAllBytes(path, ToByteArray(options)); return true; }
    public static File3dm Read(string path) => File.Exists(path) ? FromByteArray(File.ReadAllBytes(path)) : null;
    /// <summary>
    /// Dispose does nothing here; in RhinoCommon it frees the native model.
    /// </summary>
    public void Dispose() { }
  }
}
