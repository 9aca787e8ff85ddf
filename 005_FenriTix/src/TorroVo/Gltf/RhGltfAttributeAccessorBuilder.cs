/*
 * Packs geometry from meshes, polylines and point sets into glTF v1 attribute accessors for
 * positions, normals, texture coordinates, colors and indices. Each private helper converts its
 * data to raw bytes and pads the shared Buffer to a 4-byte multiple. It then appends the bytes and
 * wraps the returned offset in a buffer view and an accessor made by the component factory. The
 * public entry points create Buffer on first use, and the private helpers rely on that having
 * happened. Mesh accessors are cached per mesh instance and attribute type, while polyline and
 * point accessors are rebuilt on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Public.Extensions;
using ElviDex.Public.Gltf;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Geometry.Collections;

namespace ElviDex.Public.Rhino.Gltf;

public class RhGltfAttributeAccessorBuilder : IRhGltfAttributeAccessorBuilder
{
  /// <summary>
  /// Upper bound on vertices so that every index fits the ushort values written as UNSIGNED_SHORT;
  /// equals 65535.
  /// </summary>
  public static readonly int MAX_VERTEX_COUNT = ushort.MaxValue;

  /// <summary>
  /// Maps a mesh instance plus attribute type to its finished accessor; only non-null results are
  /// stored, and only while a Buffer exists.
  /// </summary>
  private readonly Dictionary<AccessorCacheKey, IGltfV1AttributeAccessor> _accessorCache;

  /// <summary>
  /// Cache key; GeometryObject is typed as object, so equality is by reference and two distinct
  /// Mesh instances with identical geometry get separate entries.
  /// </summary>
  private readonly struct AccessorCacheKey: IEquatable<AccessorCacheKey>
  {
    public object GeometryObject { get; }
    public GltfAccessorAttributeType AttributeType { get; }

    public AccessorCacheKey(Mesh mesh, GltfAccessorAttributeType attributeType)
    {
      GeometryObject = mesh;
      AttributeType = attributeType;
    }

    public bool Equals(AccessorCacheKey other)
    {
      return GeometryObject == other.GeometryObject && AttributeType == other.AttributeType;
    }

    public override bool Equals(object obj)
    {
      if (!(obj is AccessorCacheKey cacheKey))
        return false;

      return Equals(cacheKey);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        // Unchecked lets the multiply-add wrap on overflow instead of throwing; the attribute enum
        // value is folded in last.
        return (17 * 397 + GeometryObject.GetHashCode()) * 397 + (int)AttributeType;
      }
    }
  }

  /// <summary>
  /// The buffer may be omitted; each public Create method then makes one through the factory on its
  /// first call, and later calls keep appending to it.
  /// </summary>
  public RhGltfAttributeAccessorBuilder(IGltfV1ComponentFactory componentFactory,
    IGltfV1Buffer buffer = null)
  {
    ComponentFactory = componentFactory;
    _accessorCache = new Dictionary<AccessorCacheKey, IGltfV1AttributeAccessor>();
    Buffer = buffer;
  }

  private IGltfV1ComponentFactory ComponentFactory { get; set; }

  public IGltfV1Buffer Buffer { get; set; }


  /// <summary>
  /// Returns null both on a miss and when no Buffer exists yet, so the caller treats both as "build
  /// it".
  /// </summary>
  private IGltfV1AttributeAccessor GetCachedAccessor(AccessorCacheKey key)
  {
    if (Buffer == null)
      return null;
    if (_accessorCache.TryGetValue(key, out var accessor))
      return accessor;

    return null;
  }

  private void SetCachedAccessor(AccessorCacheKey key, IGltfV1AttributeAccessor accessor)
  {
    if (Buffer == null)
      return;

    _accessorCache[key] = accessor;
  }


  /// <summary>
  /// Builds one index accessor per point, each covering a single ushort in one shared buffer view;
  /// e.g. 3 points write [0,1,2] as 6 bytes, giving accessors at byte offsets 0, 2 and 4, each with
  /// count 1.
  /// </summary>
  private IEnumerable<IGltfV1AttributeAccessor> CreateAttributeAccessor_POINTINDICES(int ptCount)
  {
    if (ptCount > MAX_VERTEX_COUNT)
      throw new ArgumentOutOfRangeException(
          $"Maximum number of points exceeded: {ptCount} > {MAX_VERTEX_COUNT}");

    var pointIndices = Enumerable.Range(0, ptCount).Select(num => (ushort)num).ToArray();
    var bufferView = CreateIndexBufferView(pointIndices);
    var count = 1u;
    // Fixed at 2 bytes, so the ternary below yields UNSIGNED_SHORT and each offset steps by one
    // ushort.
    var componentSize = 2;

    var accessors = new List<IGltfV1AttributeAccessor>();
    for (var i = 0; i < ptCount; i++)
    {
      var byteOffset = i * componentSize;
      IGltfV1AttributeAccessor accessor = ComponentFactory.GltfV1AttributeAccessor(bufferView, byteOffset,
        (componentSize == 2)
          ? GltfAccessorComponentType.UNSIGNED_SHORT
          : GltfAccessorComponentType.UNSIGNED_INT,
        count,
        GltfAccessorType.SCALAR,
        GltfAccessorAttributeType.INDICES);
      accessors.Add(accessor);
    }

    return accessors;
  }

  /// <summary>
  /// BlockCopy copies the ushort array's raw memory, two bytes per index; padding to 4 before
  /// Append keeps the view's start aligned, and Append's result is where the bytes landed.
  /// </summary>
  private IGltfV1BufferView CreateIndexBufferView(ushort[] indices)
  {
    var indicesLength = indices.Length;
    var componentSize = 2;
    var byteSize = componentSize * indicesLength;
    var bytes = new byte[byteSize];
    System.Buffer.BlockCopy(indices, 0, bytes, 0, byteSize);
    Buffer.FillToMultipleBytes(4);
    var byteOffset = Buffer.Append(bytes, 0, byteSize);
    return ComponentFactory.GltfV1BufferView(Buffer, byteOffset, byteSize, GltfBufferViewTarget.ELEMENT_ARRAY_BUFFER);
  }

  /// <summary>
  /// Emits line-segment index pairs for each polyline and returns one accessor per polyline, all
  /// sharing one buffer view; vertex numbering follows the concatenated point order used by
  /// CreatePositionAttributeAccessor.
  /// </summary>
  public IEnumerable<IGltfV1AttributeAccessor> CreateIndexAttributeAccessor(IEnumerable<Polyline> polylines)
  {
    if (Buffer == null)
      Buffer = ComponentFactory.GltfV1Buffer();

    var indices = new List<ushort>();

    var indicesOffset = new List<int>();
    var vertexCount = 0;
    foreach (var polyline in polylines)
    {
      // Remembers where this polyline's pairs start, in ushort units, for the second pass.
      indicesOffset.Add(indices.Count);
      var polylineCount = polyline.Count;
      // A polyline of n points yields n-1 pairs (k,k+1); vertexCount advances n-1 times here and
      // once more after the loop, so the next polyline starts at its first point's position index.
      for (var i = 0; i < polylineCount - 1; i++)
      {
        var a = vertexCount;
        var b = vertexCount + 1;

        // check index range - to be supported by GL_UNSIGNED_SHORT
        if (b > MAX_VERTEX_COUNT)
          throw new ArgumentOutOfRangeException(
              $"Maximum number of polyline vertices ({MAX_VERTEX_COUNT}) exceeded");

        // indices always of type ushort
        indices.Add((ushort)a);
        indices.Add((ushort)b);
        vertexCount++;
      }

      vertexCount++;
    }

    var componentSize = 2;

    var bufferView = CreateIndexBufferView(indices.ToArray());

    var accessors = new List<IGltfV1AttributeAccessor>();
    // The offsets are walked in step with a second enumeration of polylines, so that sequence must
    // yield the same polylines in the same order both times; the first MoveNext positions on the
    // first offset.
    var it = indicesOffset.GetEnumerator();
    it.MoveNext();
    foreach (var polyline in polylines)
    {
      var index = it.Current;
      it.MoveNext();

      // Two indices per segment; for the example above, counts are 4 and 2 at byte offsets 0 and
      // 8.
      var count = (polyline.Count - 1) * 2;

      var byteOffset = index * componentSize;

      IGltfV1AttributeAccessor accessor = ComponentFactory.GltfV1AttributeAccessor(bufferView, byteOffset,
        (componentSize == 2)
          ? GltfAccessorComponentType.UNSIGNED_SHORT
          : GltfAccessorComponentType.UNSIGNED_INT,
        (uint)count,
        GltfAccessorType.SCALAR,
        GltfAccessorAttributeType.INDICES);

      accessors.Add(accessor);
    }

    return accessors;
  }

  /// <summary>
  /// Enumerates points twice (Count, then foreach) and narrows each coordinate from double to
  /// float; returns a one-item list so it matches the per-point index overload.
  /// </summary>
  private IEnumerable<IGltfV1AttributeAccessor> CreateAttributeAccessor_POSITION(IEnumerable<Point3d> points)
  {
    var vertexCount = points.Count();

    // check vertex count
    if (vertexCount > MAX_VERTEX_COUNT)
      throw new ArgumentOutOfRangeException(
          $"Maximum number of points exceeded: {vertexCount} > {MAX_VERTEX_COUNT}");


    var position = new float[vertexCount * 3];
    // Grown point by point; its Min and Max become the accessor's min/max bounds.
    var boundingBox = BoundingBox.Unset;
    var i = 0;

    foreach (var point in points)
    {
      boundingBox.Union(point);
      position[i * 3] = (float)point.X;
      position[i * 3 + 1] = (float)point.Y;
      position[i * 3 + 2] = (float)point.Z;
      i++;
    }

    var byteSize = vertexCount * 3 * 4;
    var bytes = new byte[byteSize];
    System.Buffer.BlockCopy(position, 0, bytes, 0, byteSize);
    Buffer.FillToMultipleBytes(4);
    var byteOffset = Buffer.Append(bytes, 0, byteSize);
    var bufferView = ComponentFactory.GltfV1BufferView(Buffer, byteOffset, byteSize,
      GltfBufferViewTarget.ARRAY_BUFFER);

    IGltfV1AttributeAccessor accessor = ComponentFactory.GltfV1AttributeAccessor(bufferView, 0,
      GltfAccessorComponentType.FLOAT,
      (uint)vertexCount,
      GltfAccessorType.VEC3,
      GltfAccessorAttributeType.POSITION,
      boundingBox.Min.ToFloatArray(),
      boundingBox.Max.ToFloatArray());

    return new List<IGltfV1AttributeAccessor>
    {
      accessor
    };
  }

  /// <summary>
  /// Writes every polyline point, in polyline order, into one VEC3 float accessor with bounds.
  /// </summary>
  public IGltfV1AttributeAccessor CreatePositionAttributeAccessor(IEnumerable<Polyline> polylines)
  {
    if (Buffer == null)
      Buffer = ComponentFactory.GltfV1Buffer();

    var points = new List<float>();
    var boundingBox = BoundingBox.Unset;
    var vertexCount = 0;

    foreach (var polyline in polylines)
    {
      var polylineCount = polyline.Count;
      for (var i = 0; i < polylineCount; i++)
      {
        // The post-increment tests the count before this point, so the k-th point is checked as
        // k-1 and up to 65536 points pass, matching indices 0 to 65535.
        if (vertexCount++ > MAX_VERTEX_COUNT)
          throw new ArgumentOutOfRangeException(
              $"Maximum number of polyline vertices ({MAX_VERTEX_COUNT}) exceeded");

        var point = polyline[i];
        boundingBox.Union(point);
        points.Add((float)point.X);
        points.Add((float)point.Y);
        points.Add((float)point.Z);
      }
    }

    var position = points.ToArray();

    var byteSize = vertexCount * 3 * 4;
    var bytes = new byte[byteSize];
    System.Buffer.BlockCopy(position, 0, bytes, 0, byteSize);
    Buffer.FillToMultipleBytes(4);
    var byteOffset = Buffer.Append(bytes, 0, byteSize);
    var bufferView = ComponentFactory.GltfV1BufferView(Buffer, byteOffset, byteSize,
      GltfBufferViewTarget.ARRAY_BUFFER);

    IGltfV1AttributeAccessor accessor = ComponentFactory.GltfV1AttributeAccessor(bufferView, 0,
      GltfAccessorComponentType.FLOAT,
      (uint)vertexCount,
      GltfAccessorType.VEC3,
      GltfAccessorAttributeType.POSITION,
      boundingBox.Min.ToFloatArray(),
      boundingBox.Max.ToFloatArray());

    return accessor;
  }

  /// <summary>
  /// Vertices come out as consecutive x,y,z floats, 12 bytes per vertex; the bounding box is
  /// computed with the accurate option for the accessor's min/max.
  /// </summary>
  private IGltfV1AttributeAccessor CreateAttributeAccessor_POSITION(Mesh mesh)
  {
    // prepare vertices
    var vertices = mesh.Vertices.ToFloatArray();

    var vertexCount = mesh.Vertices.Count;
    var byteSize = vertexCount * 3 * 4;
    var bytes = new byte[byteSize];
    // copy float vertices to byte array
    System.Buffer.BlockCopy(vertices, 0, bytes, 0, byteSize);
    var boundingBox = mesh.GetBoundingBox(true);

    Buffer.FillToMultipleBytes(4);
    var byteOffset = Buffer.Append(bytes, 0, byteSize);

    var bufferView = ComponentFactory.GltfV1BufferView(Buffer, byteOffset, byteSize,
      GltfBufferViewTarget.ARRAY_BUFFER);
    return ComponentFactory.GltfV1AttributeAccessor(bufferView, 0,
      GltfAccessorComponentType.FLOAT,
      (uint)vertexCount,
      GltfAccessorType.VEC3,
      GltfAccessorAttributeType.POSITION,
      boundingBox.Min.ToFloatArray(),
      boundingBox.Max.ToFloatArray());
  }

  /// <summary>
  /// Returns null when normals are absent or cannot be made to match the vertex count; otherwise
  /// writes one VEC3 float per vertex without min/max bounds.
  /// </summary>
  private IGltfV1AttributeAccessor CreateAttributeAccessor_NORMAL(Mesh mesh)
  {
    // when there are no normals, return null
    if (mesh.Normals == null)
      return null;

    var calcNormals = false;
    // if amount of normals is different from amount of vertices, calc normals
    if (mesh.Vertices.Count != mesh.Normals.Count)
    {
      calcNormals = true;
    }
    else // test the first 10 normals, if they are (0, 0, 0), calc normals
    {
      // Only up to the first 10 normals are sampled; a near-zero vector among them (tolerance
      // 1e-3) is treated as missing data.
      var n = Math.Min(10, mesh.Normals.Count);
      for (var i = 0; i < n; i++)
      {
        var invalidNormal = new Vector3f(0f, 0f, 0f);
        if (mesh.Normals[i].EpsilonEquals(invalidNormal, (float)1e-3))
        {
          calcNormals = true;
          break;
        }
      }
    }

    if (calcNormals)
    {
      // calc normals
      if (!mesh.Normals.ComputeNormals())
      {
        return null;
      }

      if (mesh.Vertices.Count != mesh.Normals.Count)
        return null;
    }

    var vertexCount = mesh.Normals.Count;
    var normals = new float[3 * vertexCount];
    for (var i = 0; i < vertexCount; i++)
    {
      var normal = mesh.Normals[i];
      normals[3 * i] = normal.X;
      normals[3 * i + 1] = normal.Y;
      normals[3 * i + 2] = normal.Z;
    }

    var byteSize = vertexCount * 3 * 4;
    var bytes = new byte[byteSize];
    // copy float normals to byte array
    System.Buffer.BlockCopy(normals, 0, bytes, 0, byteSize);

    Buffer.FillToMultipleBytes(4);
    var byteOffset = Buffer.Append(bytes, 0, byteSize);

    var bufferView = ComponentFactory.GltfV1BufferView(Buffer, byteOffset, byteSize,
      GltfBufferViewTarget.ARRAY_BUFFER);
    return ComponentFactory.GltfV1AttributeAccessor(bufferView, 0,
      GltfAccessorComponentType.FLOAT,
      (uint)vertexCount,
      GltfAccessorType.VEC3,
      GltfAccessorAttributeType.NORMAL);
  }

  /// <summary>
  /// Requires exactly one UV per vertex, otherwise returns null.
  /// </summary>
  private IGltfV1AttributeAccessor CreateAttributeAccessor_TEXCOORD(Mesh mesh, IGltfBuilderOptions options)
  {
    var texCoords = mesh.TextureCoordinates;
    if (texCoords == null)
      return null;
    if (texCoords.Count != mesh.Vertices.Count)
      return null;

    var vertexCount = mesh.Vertices.Count;
    var uvs = new float[2 * vertexCount];
    for (var i = 0; i < vertexCount; i++)
    {
      var t = texCoords[i];
      uvs[2 * i] = t.X;
      // For glTF v1 the V value is kept; otherwise it is negated, e.g. (0.25, 0.75) becomes (0.25,
      // -0.75).
      uvs[2 * i + 1] = options.UseGlTFv1 ? t.Y : -1.0f * (t.Y);
    }

    var byteSize = vertexCount * 2 * 4;
    var bytes = new byte[byteSize];
    // copy float uvs to byte array
    System.Buffer.BlockCopy(uvs, 0, bytes, 0, byteSize);
    Buffer.FillToMultipleBytes(4);
    var byteOffset = Buffer.Append(bytes, 0, byteSize);

    var bufferView = ComponentFactory.GltfV1BufferView(Buffer, byteOffset, byteSize,
      GltfBufferViewTarget.ARRAY_BUFFER);
    return ComponentFactory.GltfV1AttributeAccessor(bufferView, 0,
      GltfAccessorComponentType.FLOAT,
      (uint)vertexCount,
      GltfAccessorType.VEC2,
      GltfAccessorAttributeType.TEXCOORD_0);
  }

  /// <summary>
  /// Packs one RGBA byte quadruple per vertex; the accessor is marked normalized so 255 reads as
  /// 1.0.
  /// </summary>
  private IGltfV1AttributeAccessor CreateAttributeAccessor_COLOR(Mesh mesh)
  {
    var colors = mesh.VertexColors;

    if (colors == null)
      return null;
    if (colors.Count != mesh.Vertices.Count)
      return null;

    var vertexCount = mesh.Vertices.Count;
    var componentCount = 4 * vertexCount;
    // One byte per component, so the byte size equals the component count and serves as both
    // length and view size below.
    var bytes = new byte[componentCount];
    for (var i = 0; i < vertexCount; i++)
    {
      bytes[4 * i] = colors[i].R;
      bytes[4 * i + 1] = colors[i].G;
      bytes[4 * i + 2] = colors[i].B;
      bytes[4 * i + 3] = colors[i].A;
    }

    Buffer.FillToMultipleBytes(4);
    var byteOffset = Buffer.Append(bytes, 0, componentCount);

    var bufferView = ComponentFactory.GltfV1BufferView(Buffer, byteOffset, componentCount,
      GltfBufferViewTarget.ARRAY_BUFFER);
    return ComponentFactory.GltfV1AttributeAccessor(bufferView, 0,
      GltfAccessorComponentType.UNSIGNED_BYTE,
      (uint)vertexCount,
      GltfAccessorType.VEC4,
      GltfAccessorAttributeType.COLOR,
      normalized: true);
  }

  /// <summary>
  /// Produces the triangle index list, or null when the face array length isn't a multiple of 3;
  /// the vertex check up front keeps every index within ushort range before narrowing.
  /// </summary>
  private IGltfV1AttributeAccessor CreateAttributeAccessor_FACES(Mesh mesh)
  {
    if (mesh.Vertices.Count > MAX_VERTEX_COUNT)
      throw new ArgumentOutOfRangeException(
          $"Maximum number of mesh vertices exceeded: {mesh.Vertices.Count} > {MAX_VERTEX_COUNT}");

    // The true argument asks for triangle output, three ints per triangle.
    var intIndices = mesh.Faces.ToIntArray(true);
    var componentSize = 2;

    // we only consider triangles
    if (intIndices.Length % 3 != 0)
      return null;
    var componentCount = intIndices.Length;

    var byteSize = componentSize * componentCount;
    var bytes = new byte[byteSize];
    if (componentSize == 4)
    {
      System.Buffer.BlockCopy(intIndices, 0, bytes, 0, byteSize);
    }
    else
    {
      // convert int indices to ushort
      var ushortIndices = Array.ConvertAll(intIndices, (b => (ushort)b));
      System.Buffer.BlockCopy(ushortIndices, 0, bytes, 0, byteSize);
    }

    Buffer.FillToMultipleBytes(4);
    var byteOffset = Buffer.Append(bytes, 0, byteSize);

    var bufferView = ComponentFactory.GltfV1BufferView(Buffer, byteOffset, byteSize,
      GltfBufferViewTarget.ELEMENT_ARRAY_BUFFER);
    return ComponentFactory.GltfV1AttributeAccessor(bufferView, 0,
      (componentSize == 2)
        ? GltfAccessorComponentType.UNSIGNED_SHORT
        : GltfAccessorComponentType.UNSIGNED_INT,
      (uint)componentCount,
      GltfAccessorType.SCALAR,
      GltfAccessorAttributeType.INDICES);
  }

  /// <summary>
  /// Looks up the cache, creates the buffer if needed, dispatches by attribute type and caches only
  /// non-null results; unlisted types return null, and null results are rebuilt on each call, so
  /// NORMAL may run ComputeNormals again.
  /// </summary>
  public IGltfV1AttributeAccessor CreateAttributeAccessor(Mesh mesh,
    GltfAccessorAttributeType attributeType, IGltfBuilderOptions options)
  {
    var key = new AccessorCacheKey(mesh, attributeType);
    var accessor = GetCachedAccessor(key);
    if (accessor != null)
      return accessor;

    if (Buffer == null)
      Buffer = ComponentFactory.GltfV1Buffer();

    switch (attributeType)
    {
      case GltfAccessorAttributeType.POSITION:
        accessor = CreateAttributeAccessor_POSITION(mesh);
        break;
      case GltfAccessorAttributeType.NORMAL:
        accessor = CreateAttributeAccessor_NORMAL(mesh);
        break;
      case GltfAccessorAttributeType.TEXCOORD_0:
        accessor = CreateAttributeAccessor_TEXCOORD(mesh, options);
        break;
      case GltfAccessorAttributeType.COLOR:
        accessor = CreateAttributeAccessor_COLOR(mesh);
        break;
      case GltfAccessorAttributeType.INDICES:
        accessor = CreateAttributeAccessor_FACES(mesh);
        break;
    }

    if (accessor != null)
      SetCachedAccessor(key, accessor);

    return accessor;
  }

  /// <summary>
  /// Point sets are not cached: POSITION returns one accessor, INDICES one per point, and NORMAL,
  /// TEXCOORD_0 and COLOR return null.
  /// </summary>
  public IEnumerable<IGltfV1AttributeAccessor> CreateAttributeAccessor(IEnumerable<Point3d> points,
    GltfAccessorAttributeType attributeType)
  {
    if (Buffer == null)
      Buffer = ComponentFactory.GltfV1Buffer();

    IEnumerable<IGltfV1AttributeAccessor> accessor = null;

    switch (attributeType)
    {
      case GltfAccessorAttributeType.POSITION:
        accessor = CreateAttributeAccessor_POSITION(points);
        break;
      case GltfAccessorAttributeType.INDICES:
        accessor = CreateAttributeAccessor_POINTINDICES(points.Count());
        break;
      case GltfAccessorAttributeType.NORMAL:
      case GltfAccessorAttributeType.TEXCOORD_0:
      case GltfAccessorAttributeType.COLOR:
        break;
    }

    return accessor;
  }
}
