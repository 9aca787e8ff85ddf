// Stand-in for GH_IO (Grasshopper's archive library): named chunks of typed, named (and optionally indexed) items,
// held in memory and serialised to XML text. The XML layout is this stand-in's own.
using System.Drawing;
using System.Globalization;
using System.Xml.Linq;
using GH_IO.Serialization;

namespace GH_IO
{
  public interface GH_ISerializable
  {
    bool Write(GH_IWriter writer);
    bool Read(GH_IReader reader);
  }
}

namespace GH_IO.Serialization
{
  public interface GH_IChunk
  {
    string Name { get; }
  }

  /// <summary>
  /// Holds only part of Grasshopper's GH_IReader, which also reads further value types such as
  /// 64-bit integers and points.
  /// </summary>
  public interface GH_IReader : GH_IChunk
  {
    GH_IReader FindChunk(string name);
    GH_IReader FindChunk(string name, int index);
    bool ChunkExists(string name);
    bool ChunkExists(string name, int index);
    List<GH_IReader> Chunks { get; }
    List<GH_Item> Items { get; }
    bool ItemExists(string name);
    bool ItemExists(string name, int index);
    bool GetBoolean(string name);
    int GetInt32(string name);
    double GetDouble(string name);
    string GetString(string name);
    Guid GetGuid(string name);
    Guid GetGuid(string name, int index);
    byte[] GetByteArray(string name);
    double[] GetDoubleArray(string name);
    Color GetDrawingColor(string name);
    PointF GetDrawingPointF(string name);
    Bitmap GetDrawingBitmap(string name);
    bool TryGetInt32(string name, ref int value);
    bool TryGetString(string name, ref string value);
  }

  public interface GH_IWriter : GH_IChunk
  {
    GH_IWriter CreateChunk(string name);
    GH_IWriter CreateChunk(string name, int index);
    void SetBoolean(string name, bool value);
    void SetInt32(string name, int value);
    void SetDouble(string name, double value);
    void SetString(string name, string value);
    void SetGuid(string name, Guid value);
    void SetGuid(string name, int index, Guid value);
    void SetByteArray(string name, byte[] value);
    void SetDoubleArray(string name, double[] value);
    void SetDrawingColor(string name, Color value);
    void SetDrawingPointF(string name, PointF value);
    void SetDrawingBitmap(string name, Bitmap value);
  }

  /// <summary>
  /// Lists only the value types this stub stores. Grasshopper's GH_Types also covers others, such
  /// as 64-bit integers and points.
  /// </summary>
  public enum GH_Types { gh_bool, gh_int32, gh_double, gh_string, gh_guid, gh_bytearray, gh_doublearray, gh_drawing_color, gh_drawing_pointf, gh_drawing_bitmap }

  /// <summary>One named, typed value of a chunk.</summary>
  public class GH_Item
  {
    internal GH_Item(string name, int index, GH_Types type, object value) { Name = name; Index = index; Type = type; InternalData = value; }
    public string Name { get; }
    public int Index { get; }
    public GH_Types Type { get; }
    public object InternalData { get; }

    internal static string Text(GH_Item i) => i.Type switch
    {
      GH_Types.gh_bytearray => Convert.ToBase64String((byte[])i.InternalData),
      GH_Types.gh_doublearray => string.Join(";", ((double[])i.InternalData).Select(d => d.ToString("R", CultureInfo.InvariantCulture))),
      GH_Types.gh_drawing_color => ((Color)i.InternalData).ToArgb().ToString(CultureInfo.InvariantCulture),
      GH_Types.gh_drawing_pointf => ((PointF)i.InternalData).X.ToString("R", CultureInfo.InvariantCulture) + ";" + ((PointF)i.InternalData).Y.ToString("R", CultureInfo.InvariantCulture),
      GH_Types.gh_drawing_bitmap => Convert.ToBase64String(BitmapBytes((Bitmap)i.InternalData)),
      GH_Types.gh_double => ((double)i.InternalData).ToString("R", CultureInfo.InvariantCulture),
      _ => Convert.ToString(i.InternalData, CultureInfo.InvariantCulture),
    };
    internal static object Parse(GH_Types t, string s) => t switch
    {
      GH_Types.gh_bool => bool.Parse(s),
      GH_Types.gh_int32 => int.Parse(s, CultureInfo.InvariantCulture),
      GH_Types.gh_double => double.Parse(s, CultureInfo.InvariantCulture),
      GH_Types.gh_guid => Guid.Parse(s),
      GH_Types.gh_bytearray => Convert.FromBase64String(s),
      GH_Types.gh_doublearray => s.Length == 0 ? new double[0] : s.Split(';').Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray(),
      GH_Types.gh_drawing_color => Color.FromArgb(int.Parse(s, CultureInfo.InvariantCulture)),
      GH_Types.gh_drawing_pointf => new PointF(float.Parse(s.Split(';')[0], CultureInfo.InvariantCulture), float.Parse(s.Split(';')[1], CultureInfo.InvariantCulture)),
      GH_Types.gh_drawing_bitmap => new Bitmap(new MemoryStream(Convert.FromBase64String(s))),
      _ => s,
    };
    static byte[] BitmapBytes(Bitmap b) { using (var ms = new MemoryStream()) { b.Save(ms, System.Drawing.Imaging.ImageFormat.Png); return ms.ToArray(); } }
  }

  /// <summary>A chunk: items and sub-chunks, readable and writable.</summary>
  public class GH_Chunk : GH_IReader, GH_IWriter
  {
    readonly List<GH_Item> m_items = new List<GH_Item>();
    readonly List<GH_Chunk> m_chunks = new List<GH_Chunk>();
    public GH_Chunk(string name) : this(name, -1) { }
    public GH_Chunk(string name, int index) { Name = name; Index = index; }
    public string Name { get; }
    public int Index { get; }
    public List<GH_IReader> Chunks => m_chunks.Cast<GH_IReader>().ToList();
    public List<GH_Item> Items => m_items.ToList();

    static bool Match(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    public GH_IReader FindChunk(string name) => m_chunks.FirstOrDefault(c => Match(c.Name, name) && c.Index < 0) ?? m_chunks.FirstOrDefault(c => Match(c.Name, name));
    public GH_IReader FindChunk(string name, int index) => m_chunks.FirstOrDefault(c => Match(c.Name, name) && c.Index == index);
    public bool ChunkExists(string name) => FindChunk(name) != null;
    public bool ChunkExists(string name, int index) => FindChunk(name, index) != null;
    public GH_IWriter CreateChunk(string name) => CreateChunk(name, -1);
    public GH_IWriter CreateChunk(string name, int index) { var c = new GH_Chunk(name, index); m_chunks.Add(c); return c; }

    public GH_Item FindItem(string name) => m_items.FirstOrDefault(i => Match(i.Name, name) && i.Index < 0) ?? m_items.FirstOrDefault(i => Match(i.Name, name));
    public GH_Item FindItem(string name, int index) => m_items.FirstOrDefault(i => Match(i.Name, name) && i.Index == index);
    public bool ItemExists(string name) => FindItem(name) != null;
    public bool ItemExists(string name, int index) => FindItem(name, index) != null;
    void Set(string name, int index, GH_Types type, object value)
    {
      if (name == null) throw new ArgumentNullException(nameof(name));
      m_items.RemoveAll(i => Match(i.Name, name) && i.Index == index);
      m_items.Add(new GH_Item(name, index, type, value));
    }
    T Get<T>(string name, int index)
    {
      var item = index < 0 ? FindItem(name) : FindItem(name, index);
      if (item == null) throw new KeyError(name, index, Name);
      return (T)item.InternalData;
    }
    bool TryGet<T>(string name, ref T value)
    {
      var item = FindItem(name);
      if (item == null || !(item.InternalData is T t)) return false;
      value = t; return true;
    }
    sealed class KeyError : KeyNotFoundException { public KeyError(string name, int index, string chunk) : base("Item '" + name + (index >= 0 ? "(" + index + ")" : "") + "' does not exist in chunk '" + chunk + "'") { } }

    public void SetBoolean(string name, bool value) => Set(name, -1, GH_Types.gh_bool, value);
    public void SetInt32(string name, int value) => Set(name, -1, GH_Types.gh_int32, value);
    public void SetDouble(string name, double value) => Set(name, -1, GH_Types.gh_double, value);
    public void SetString(string name, string value) => Set(name, -1, GH_Types.gh_string, value ?? string.Empty);
    public void SetGuid(string name, Guid value) => Set(name, -1, GH_Types.gh_guid, value);
    public void SetGuid(string name, int index, Guid value) => Set(name, index, GH_Types.gh_guid, value);
    public void SetByteArray(string name, byte[] value) => Set(name, -1, GH_Types.gh_bytearray, value ?? new byte[0]);
    public void SetDoubleArray(string name, double[] value) => Set(name, -1, GH_Types.gh_doublearray, value ?? new double[0]);
    public void SetDrawingColor(string name, Color value) => Set(name, -1, GH_Types.gh_drawing_color, value);
    public void SetDrawingPointF(string name, PointF value) => Set(name, -1, GH_Types.gh_drawing_pointf, value);
    public void SetDrawingBitmap(string name, Bitmap value) => Set(name, -1, GH_Types.gh_drawing_bitmap, value);

    public bool GetBoolean(string name) => Get<bool>(name, -1);
    public int GetInt32(string name) => Get<int>(name, -1);
    public double GetDouble(string name) => Get<double>(name, -1);
    public string GetString(string name) => Get<string>(name, -1);
    public Guid GetGuid(string name) => Get<Guid>(name, -1);
    public Guid GetGuid(string name, int index) => Get<Guid>(name, index);
    public byte[] GetByteArray(string name) => Get<byte[]>(name, -1);
    public double[] GetDoubleArray(string name) => Get<double[]>(name, -1);
    public Color GetDrawingColor(string name) => Get<Color>(name, -1);
    public PointF GetDrawingPointF(string name) => Get<PointF>(name, -1);
    public Bitmap GetDrawingBitmap(string name) => Get<Bitmap>(name, -1);
    public bool TryGetInt32(string name, ref int value) => TryGet(name, ref value);
    public bool TryGetString(string name, ref string value) => TryGet(name, ref value);

    internal XElement ToXml()
    {
      var e = new XElement("chunk", new XAttribute("name", Name));
      if (Index >= 0) e.Add(new XAttribute("index", Index));
      foreach (var i in m_items)
      {
        var x = new XElement("item", new XAttribute("name", i.Name), new XAttribute("type", i.Type.ToString()), GH_Item.Text(i));
        if (i.Index >= 0) x.Add(new XAttribute("index", i.Index));
        e.Add(x);
      }
      foreach (var c in m_chunks) e.Add(c.ToXml());
      return e;
    }
    internal static GH_Chunk FromXml(XElement e)
    {
      var c = new GH_Chunk((string)e.Attribute("name"), (int?)e.Attribute("index") ?? -1);
      foreach (var x in e.Elements("item"))
      {
        var type = (GH_Types)Enum.Parse(typeof(GH_Types), (string)x.Attribute("type"));
        c.m_items.Add(new GH_Item((string)x.Attribute("name"), (int?)x.Attribute("index") ?? -1, type, GH_Item.Parse(type, x.Value)));
      }
      foreach (var x in e.Elements("chunk")) c.m_chunks.Add(FromXml(x));
      return c;
    }
  }

  /// <summary>An archive: a root chunk with the objects written into it, serialised to XML text.</summary>
  public class GH_Archive
  {
    GH_Chunk m_root = new GH_Chunk("Root");
    public GH_IWriter CreateTopLevelNode(string name) { m_root = new GH_Chunk(name); return m_root; }
    public bool AppendObject(GH_ISerializable obj, string name) => obj.Write(m_root.CreateChunk(name));
    public bool ExtractObject(GH_ISerializable obj, string name) { var c = m_root.FindChunk(name); return c != null && obj.Read(c); }
    public string Serialize_Xml() => new XDocument(new XElement("Archive", m_root.ToXml())).ToString();
    public bool Deserialize_Xml(string xml)
    {
      try { m_root = GH_Chunk.FromXml(XDocument.Parse(xml).Root.Element("chunk")); return true; }
      catch (Exception) { return false; }
    }
    /// <summary>
    /// createBackup is ignored in this stub, and the file is always written as this stub's XML.
    /// Grasshopper's archive can keep a backup of the old file and writes its binary format for .gh
    /// paths.
    /// </summary>
    public bool WriteToFile(string path, bool overwrite, bool createBackup)
    {
      if (File.Exists(path) && !overwrite) return false;
      File.WriteAllText(path, Serialize_Xml()); return true;
    }
    /// <summary>
    /// Reads only this stub's XML text, while Grasshopper's archive also reads its binary files.
    /// </summary>
    public bool ReadFromFile(string path) => File.Exists(path) && Deserialize_Xml(File.ReadAllText(path));
  }
}
