/*
 * Stores Rhino geometry inside a buffer view whose bytes form a Rhino 3dm model, with a File3dm
 * kept in memory as the geometry collection. When writing, AddObject puts geometry into the
 * File3dm and returns an accessor keyed by the new object's Guid. PrepareBuffer then serializes
 * the File3dm, gzip-compresses it if the options ask for that, and wraps the bytes in a fresh base
 * buffer view. When reading, LoadFromJObject builds the base view, decompresses gzip content and
 * parses the bytes back into a File3dm, so GetObjectInBufferView can find objects by Guid. The
 * ISdDtfBufferView members forward to the base view, which gets this instance as its
 * GetObjectInBufferViewDelegate.
 */
using Rhino;
using Rhino.FileIO;
using Rhino.Geometry;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.Rhino.SdDtf.Factory;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Factory;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;
using System.IO;
using ElviDex.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ElviDex.Common.Assets;

namespace ElviDex.Public.Rhino.SdDtf
{
  internal class Rhino3dmSdDtfBufferView : ISdDtfBufferView, IRhino3dmSdDtfBufferView
  {
    /// <summary>
    /// Leaves BaseBufferView and File3dm unset and does not fill the type map. CanObjectBeAdded and
    /// AddObject therefore depend on another constructor having already filled the shared static
    /// map.
    /// </summary>
    public Rhino3dmSdDtfBufferView(IAssetUtilities _AssetUtilities)
    {
      this.AssetUtilities = _AssetUtilities;
      this.InitializePropertyId();
    }

    /// <summary>
    /// Reading constructor. The content is loaded before the type map is registered, so a failure
    /// in LoadFromJObject stops construction before registration.
    /// </summary>
    public Rhino3dmSdDtfBufferView(JObject content, ISdDtfDeserializationContext context, IAssetUtilities _AssetUtilities)
    {
      this.AssetUtilities = _AssetUtilities;
      this.LoadFromJObject(content, context);
      this.RegisterSupportedTypes();
      this.InitializePropertyId();
    }

    /// <summary>
    /// Writing constructor. It wraps an existing view and starts an empty File3dm for AddObject to
    /// fill, and the base view sends its object lookups back to this instance.
    /// </summary>
    public Rhino3dmSdDtfBufferView(ISdDtfBufferView baseBufferView, IAssetUtilities _AssetUtilities)
    {
      this.AssetUtilities = _AssetUtilities;
      this.BaseBufferView = baseBufferView;
      this.BaseBufferView.GetObjectInBufferViewDelegate = this;

      this.File3dm = new File3dm();

      this.RegisterSupportedTypes();
      this.InitializePropertyId();
    }

    private void InitializePropertyId()
    {
      this.PropertyId = new SdDtfPropertyId("bufferView");
    }

    public ISdDtfPropertyId PropertyId { get; private set; }

    #region ISdDtfBufferView Implementation

    /// <summary>
    /// The wrapped view. LoadFromJObject and CreateMemoryStreamFromRhino3dmFile both replace it, so
    /// every forwarded property reflects whichever view was assigned last.
    /// </summary>
    private ISdDtfBufferView BaseBufferView { get; set; }

    public ISdDtfBuffer Buffer
    {
      get { return this.BaseBufferView.Buffer; }
    }

    public long ByteOffset
    {
      get { return this.BaseBufferView.ByteOffset; }
    }

    public long ByteLength
    {
      get { return this.BaseBufferView.ByteLength; }
    }

    public string ContentType
    {
      get { return this.BaseBufferView.ContentType; }
    }

    public string ContentEncoding
    {
      get { return this.BaseBufferView.ContentEncoding; }
    }

    public string Name
    {
      get { return this.BaseBufferView.Name; }
    }

    public void ReplaceBuffer(ISdDtfBuffer newBuffer, long additionalByteOffset)
    {
      this.BaseBufferView.ReplaceBuffer(newBuffer, additionalByteOffset);
    }

    public Stream GetBufferViewSubStream()
    {
      return this.BaseBufferView.GetBufferViewSubStream();
    }

    #endregion ISdDtfBufferView Implementation

    #region ISdDtfBase Implementation

    /// <summary>
    /// Serialization is exactly that of the base view. It describes the 3dm bytes only after
    /// PrepareBuffer has swapped in a view built around them; otherwise it describes the view given
    /// at construction or load.
    /// </summary>
    public JToken GetJson(ISdDtfSerializationContext serializationContext)
    {
      return (this.BaseBufferView as ISdDtfBase).GetJson(serializationContext);
    }

    public ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext context)
    {
      this.BaseBufferView = context.ComponentFactory.CreateBufferView(content, context);

      if (this.BaseBufferView.Buffer == null)
        throw new ArgumentException("No buffer after loading?!");

      Stream stream = this.BaseBufferView.GetBufferViewSubStream();

      // Rewinds the sub-stream so the copy in ReadFromStreamR7 starts at the first byte of the
      // view.
      stream.Seek(0, SeekOrigin.Begin);

      // Only content whose encoding equals the GZIP marker is decompressed. Any other encoding,
      // including null, is parsed as raw 3dm bytes.
      if(this.BaseBufferView.ContentEncoding == this.AssetUtilities.GZIP)
      {
        stream = this.AssetUtilities.GzipDecompress(stream);
      }

      this.File3dm = ReadFromStreamR7(stream);

      // Set only after File3dm is loaded, so lookups routed through the base view can find the
      // parsed objects.
      this.BaseBufferView.GetObjectInBufferViewDelegate = this;

      return this;
    }

    #endregion ISdDtfBase

    #region IRhino3dmSdDtfBufferView

    // This includes all types that should be stored in the rhino file collection
    static IDictionary<Type, Tuple<System.Func<File3dm, object, Guid>, string>> _addObjToFileMethodMapper;

    /// <summary>
    /// Fills the static map on the first call only; later instances return early and share it. Keys
    /// are exact runtime types, which is why related types such as Surface and NurbsSurface each
    /// get their own entry.
    /// </summary>
    private void RegisterSupportedTypes()
    {
      if (null != _addObjToFileMethodMapper)
        return;

      _addObjToFileMethodMapper = new Dictionary<Type, Tuple<System.Func<File3dm, object, Guid>, string>>();
      RegisterCurveTypes();
      RegisterBrepTypes();
      RegisterPointTypes();
      RegisterMeshTypes();
    }

    static void RegisterMeshTypes()
    {
      _addObjToFileMethodMapper.Add(typeof(Mesh), new Tuple<Func<File3dm, object, Guid>, string>((file, obj) => file.Objects.AddMesh(obj as Mesh), "rhino.mesh"));
    }

    static void RegisterPointTypes()
    {
      // Only the point's Location is stored, so anything else on the Point object is not kept in
      // the file.
      _addObjToFileMethodMapper.Add(typeof(Point), new Tuple<Func<File3dm, object, Guid>, string>((file, obj) => file.Objects.AddPoint((obj as Point).Location), "rhino.point"));
    }

    static void RegisterBrepTypes()
    {
      // SubD, Brep and the five surface types map to their own add calls. The five surface types
      // all share the type hint "rhino.surface".
      _addObjToFileMethodMapper.Add(typeof(SubD), (new Tuple<Func<File3dm, object, Guid>, string>((file, obj) => file.Objects.AddSubD(obj as SubD), "rhino.subd")));
      _addObjToFileMethodMapper.Add(typeof(Brep), (new Tuple<Func<File3dm, object, Guid>, string>((file, obj) => file.Objects.AddBrep(obj as Brep), "rhino.brep")));
      _addObjToFileMethodMapper.Add(typeof(Extrusion), (new Tuple<Func<File3dm, object, Guid>, string>((file, obj) => file.Objects.AddSurface(obj as Extrusion), "rhino.surface")));
      _addObjToFileMethodMapper.Add(typeof(NurbsSurface), (new Tuple<Func<File3dm, object, Guid>, string>((file, obj) => file.Objects.AddSurface(obj as NurbsSurface), "rhino.surface")));
      _addObjToFileMethodMapper.Add(typeof(Surface), (new Tuple<Func<File3dm, object, Guid>, string>((file, obj) => file.Objects.AddSurface(obj as Surface), "rhino.surface")));
      _addObjToFileMethodMapper.Add(typeof(PlaneSurface), (new Tuple<Func<File3dm, object, Guid>, string>((file, obj) => file.Objects.AddSurface(obj as PlaneSurface), "rhino.surface")));
      _addObjToFileMethodMapper.Add(typeof(RevSurface), (new Tuple<Func<File3dm, object, Guid>, string>((file, obj) => file.Objects.AddSurface(obj as RevSurface), "rhino.surface")));
    }

    static void RegisterCurveTypes()
    {
      _addObjToFileMethodMapper.Add(typeof(ArcCurve), (new Tuple<Func<File3dm, object, Guid>, string>((file, obj) => file.Objects.AddCurve(obj as ArcCurve), "rhino.curve")));
      // A BezierCurve is converted to a NurbsCurve before it is added. The null-conditional passes
      // null to AddCurve if the cast fails.
      _addObjToFileMethodMapper.Add(typeof(BezierCurve), (new Tuple<Func<File3dm, object, Guid>, string>((file, obj) => file.Objects.AddCurve((obj as BezierCurve)?.ToNurbsCurve()), "rhino.curve")));
      _addObjToFileMethodMapper.Add(typeof(Curve), (new Tuple<Func<File3dm, object, Guid>, string>((file, obj) => file.Objects.AddCurve(obj as Curve), "rhino.curve")));
      _addObjToFileMethodMapper.Add(typeof(PolyCurve), (new Tuple<Func<File3dm, object, Guid>, string>((file, obj) => file.Objects.AddCurve(obj as PolyCurve), "rhino.curve")));
      _addObjToFileMethodMapper.Add(typeof(PolylineCurve), (new Tuple<Func<File3dm, object, Guid>, string>((file, obj) => file.Objects.AddCurve(obj as Curve), "rhino.curve")));
      _addObjToFileMethodMapper.Add(typeof(LineCurve), (new Tuple<Func<File3dm, object, Guid>, string>((file, obj) => file.Objects.AddCurve(obj as Curve), "rhino.curve")));
      _addObjToFileMethodMapper.Add(typeof(NurbsCurve), (new Tuple<Func<File3dm, object, Guid>, string>((file, obj) => file.Objects.AddCurve(obj as NurbsCurve), "rhino.curve")));
    }

    /// <summary>
    /// Matches on the exact runtime type. For example, a subclass of Curve that is not listed
    /// returns false and leaves typeHint null, even though Curve itself is listed. Null input also
    /// returns false.
    /// </summary>
    public bool CanObjectBeAdded(object o, out string typeHint)
    {
      typeHint = null;

      if (o == null)
        return false;

      Tuple<Func<File3dm, object, Guid>, string> tuple;

      if (_addObjToFileMethodMapper.TryGetValue(o.GetType(), out tuple))
      {
        typeHint = tuple.Item2;
        return true;
      }

      return false;
    }

    public ISdDtfAccessor AddObject(object obj, ISdDtfComponentFactory componentFactory)
    {
      // Indexing the map throws KeyNotFoundException for an unregistered type, so callers check
      // with CanObjectBeAdded first. The Guid from File3dm becomes the accessor id string, which
      // GetObjectInBufferView later parses back.
      var id = _addObjToFileMethodMapper[obj.GetType()].Item1(this.File3dm, obj);

      ISdDtfAccessor accessor = componentFactory.CreateAccessor(this, id.ToString());

      return accessor;
    }

    // Rhino file collection object. Objects are added by the different
    // methods in this class.
    private File3dm File3dm { get; set; }

    /// <summary>
    /// Writes the model with the 3dm version taken from the serialization options. Any exception is
    /// swallowed and reported as false, with memoryStream left null.
    /// </summary>
    private static bool TryCreateStreamFromRhinoFile7(File3dm file3dm, ISdDtfSerializationContext context, out MemoryStream memoryStream)
    {
      memoryStream = null;

      try
      {
        var options = new File3dmWriteOptions();
        options.Version = context.Options.Rhino3dmVersion;
        memoryStream = new MemoryStream(file3dm.ToByteArray(options));

      }
      catch (Exception)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Copies the rest of the stream from its current position into a byte array, because File3dm
    /// is parsed from a complete byte array rather than from a stream.
    /// </summary>
    private static File3dm ReadFromStreamR7(Stream stream)
    {
      byte[] bytes;
      using (var memoryStream = new MemoryStream())
      {
        stream.CopyTo(memoryStream);
        bytes = memoryStream.ToArray();
      }
      return File3dm.FromByteArray(bytes);
    }

    public bool CreateMemoryStreamFromRhino3dmFile(ISdDtfSerializationContext context)
    {
      MemoryStream memoryStream = null;

      // On failure BaseBufferView is left untouched, so the view still refers to its earlier
      // buffer.
      if (false == TryCreateStreamFromRhinoFile7(this.File3dm, context, out memoryStream))
        return false;

      string contentEncoding = null;
      if (context.Options.EnableBufferViewGzipCompression)
      {
        // Compression replaces the stream, and the GZIP marker is recorded as the content encoding
        // so LoadFromJObject knows to decompress. Without compression the encoding stays null.
        memoryStream = this.AssetUtilities.GzipCompress(memoryStream);
        contentEncoding = this.AssetUtilities.GZIP;
      }

      var buffer = context.ComponentFactory.CreateBuffer(memoryStream);
      // The view covers the whole new buffer, from offset 0 to the stream length. That length is
      // taken after any compression, so it is the compressed size.
      this.BaseBufferView = context.ComponentFactory.CreateBufferView(buffer, 0, memoryStream.Length, "model/vnd.3dm", contentEncoding, null);

      // we want to explicitely have a 3dm here as content type to identify to be able to identify this is a 3dm buffer
      // in the following.
      Debug.Assert(this.ContentType == "model/vnd.3dm");

      // The newly created base view has to be linked back to this instance, just as after loading.
      this.BaseBufferView.GetObjectInBufferViewDelegate = this;

      return true;
    }

    public bool PrepareBuffer(ISdDtfSerializationContext context)
    {
      return this.CreateMemoryStreamFromRhino3dmFile(context);
    }

    public object GetObjectInBufferView(string id)
    {
      // Guid.Parse throws FormatException on a malformed id. A well-formed id with no matching
      // object returns null instead of geometry.
      var guid = Guid.Parse(id);
      var obj = this.File3dm.Objects.FindId(guid);

      if (null != obj)
        return obj.Geometry;

      return null;
    }

    #endregion IRhino3dmSdDtfBufferView

    #region IEquatable<ISdDtfBufferView> Implementation

    /// <summary>
    /// Hashing and equality are those of the base view. Equals(ISdDtfBufferView) passes the other
    /// view unchanged to the base view's Equals.
    /// </summary>
    public override int GetHashCode()
    {
      return this.BaseBufferView.GetHashCode();
    }

    public override bool Equals(object other)
    {
      ISdDtfBufferView otherAsBufferView = other as ISdDtfBufferView;

      if (null != otherAsBufferView && Equals(otherAsBufferView))
        return true;

      return false;
    }

    public bool Equals(ISdDtfBufferView other)
    {
      return this.BaseBufferView.Equals(other);
    }

    /// <summary>
    /// Reads and writes go straight to the base view, so a delegate set here lives on the view that
    /// is current at that moment.
    /// </summary>
    public ISdDtfBufferView GetObjectInBufferViewDelegate
    {
      get { return this.BaseBufferView.GetObjectInBufferViewDelegate; }
      set { this.BaseBufferView.GetObjectInBufferViewDelegate = value; }
    }

    #endregion IEquatable<ISdDtfBufferView> Implementation

    /// <summary>
    /// Supplies the gzip compress and decompress helpers and the GZIP encoding marker used on both
    /// the read and write paths.
    /// </summary>
    private IAssetUtilities AssetUtilities { get; set; }
  }
}
