/*
 * Builds a glTF asset from a set of scenes and writes it out as a binary glTF container, in either
 * the version 1 or the version 2 layout. Each top-level list is derived on demand from the one
 * before it. Scenes give nodes, nodes give meshes, meshes give primitives, primitives give
 * materials and accessors, materials give textures, textures give images, and accessors plus
 * images give buffer views and then buffers. Each list is deduplicated, numbered and stored in a
 * shared cache on first read, so later reads return the same objects with the same serials. Both
 * writers first fold all buffers into one, then serialize the JSON through ToJObject and stream
 * the header, padded JSON and binary data into a new memory stream.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.Gltf
{
  internal class GltfV1Asset : GltfV1Base, IGltfV1Asset
  {
    /// <summary>
    /// The first scene, if any, becomes DefaultScene, and with no scenes it stays null. Caching is
    /// switched on here and nothing in this class switches it off, so every list getter below fills
    /// the cache.
    /// </summary>
    public GltfV1Asset(IEnumerable<IGltfV1Scene> scenes) : base()
    {
      Id = new GltfV1PropertyId("asset");
      Scenes = scenes;
      if (Scenes.Count() > 0)
      {
        DefaultScene = Scenes.First();
      }

      CacheToplevelProperties = true;
      ToplevelPropertyCache = new Dictionary<string, object>();
    }
    public IGltfV1Scene DefaultScene { get; private set; } = null;
    public IEnumerable<IGltfV1Scene> Scenes { get; private set; }
    public bool CacheToplevelProperties { get; private set; }

    /// <summary>
    /// Keyed by list name; each getter casts its entry back to its own element type, so a key must
    /// only ever hold that one list type.
    /// </summary>
    private Dictionary<string, object> ToplevelPropertyCache { get; set; }
    /// <summary>
    /// Assigns serials 0, 1, 2, … in enumeration order, so a list of three meshes gets 0, 1 and 2;
    /// a null sequence is ignored. Renumbering the same cached list in the same order gives the
    /// same serials.
    /// </summary>
    private void EnumerateProperties<T>(IEnumerable<T> props) where T : IGltfV1Base
    {
      if (props == null) return;
      var serialNo = 0;
      foreach (var i in props)
      {
        i.Id.Serial = serialNo++;
      }
    }
    public IEnumerable<IGltfV1Node> Nodes
    {
      get
      {
        if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey("Nodes"))
          return (IEnumerable<IGltfV1Node>)ToplevelPropertyCache["Nodes"];
        // Nodes of all scenes are flattened parent-first, then Distinct keeps a node reachable
        // from several scenes or parents only once, at its first position.
        var list =
          Scenes.SelectMany(s => GetNodesRecursive(s.Nodes))
          .Distinct()
          .ToList();

        EnumerateProperties<IGltfV1Node>(list);
        ToplevelPropertyCache["Nodes"] = list;
        return list;
      }
    }

    /// <summary>
    /// Pre-order walk: for root A with children B and C, where B has child D, the result is A, B,
    /// D, C. A null or empty Children list ends the recursion for that node.
    /// </summary>
    private static IEnumerable<IGltfV1Node> GetNodesRecursive(IEnumerable<IGltfV1Node> nodes)
    {
      var result = new List<IGltfV1Node>();
      foreach (var node in nodes)
      {
        result.Add(node);
        if (node.Children != null && node.Children.Count() > 0)
        {
          var c = GetNodesRecursive(node.Children);
          result.AddRange(c);
        }
      }
      return result;
    }

    public IEnumerable<IGltfV1Mesh> Meshes
    {
      get
      {
        if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey("Meshes"))
          return (IEnumerable<IGltfV1Mesh>)ToplevelPropertyCache["Meshes"];
        // Reading Meshes goes through Nodes, so it also fills the Nodes cache as a side effect.
        var list = Nodes.SelectMany(n => n.Meshes).Distinct().ToList();

        EnumerateProperties<IGltfV1Mesh>(list);
        ToplevelPropertyCache["Meshes"] = list;
        return list;
      }
    }
    /// <summary>
    /// Primitives are not deduplicated and not public; they are the common source for Materials and
    /// Accessors.
    /// </summary>
    private IEnumerable<IGltfV1MeshPrimitive> MeshPrimitives
    {
      get
      {
        if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey("MeshPrimitives"))
          return (IEnumerable<IGltfV1MeshPrimitive>)ToplevelPropertyCache["MeshPrimitives"];
        var list = Meshes.SelectMany(m => m.Primitives).ToList();

        EnumerateProperties<IGltfV1MeshPrimitive>(list);
        ToplevelPropertyCache["MeshPrimitives"] = list;
        return list;
      }
    }
    public IEnumerable<IGltfV1Material> Materials
    {
      get
      {
        if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey("Materials"))
          return (IEnumerable<IGltfV1Material>)ToplevelPropertyCache["Materials"];
        // Primitives without a material are skipped, and a material shared by several primitives
        // is listed once.
        var list =
           MeshPrimitives
          .Where(p => p.Material != null)
          .Select(p => p.Material)
          .Distinct()
          .ToList();

        EnumerateProperties<IGltfV1Material>(list);
        ToplevelPropertyCache["Materials"] = list;
        return list;
      }
    }
    public IEnumerable<IGltfV1Texture> Textures
    {
      get
      {
        if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey("Textures"))
          return (IEnumerable<IGltfV1Texture>)ToplevelPropertyCache["Textures"];
        var list =
          Materials.SelectMany(p => p.Textures)
          .Distinct()
          .ToList();
        EnumerateProperties<IGltfV1Texture>(list);
        ToplevelPropertyCache["Textures"] = list;
        return list;
      }
    }
    public IEnumerable<IGltfV1Image> Images
    {
      get
      {
        if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey("Images"))
          return (IEnumerable<IGltfV1Image>)ToplevelPropertyCache["Images"];
        // Several textures pointing at one image yield a single image entry.
        var list =
          Textures.Select(p => p.Image)
          .Distinct()
          .ToList();
        EnumerateProperties<IGltfV1Image>(list);
        ToplevelPropertyCache["Images"] = list;
        return list;
      }
    }
    public IEnumerable<IGltfV1Accessor> Accessors
    {
      get
      {
        if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey("Accessors"))
          return (IEnumerable<IGltfV1Accessor>)ToplevelPropertyCache["Accessors"];
        // Each primitive contributes its index accessor followed by its attribute accessors; an
        // accessor shared across primitives stays at its first position.
        var list =
          MeshPrimitives.SelectMany(p => new List<IGltfV1Accessor>() { p.Indices }.Concat(p.Attributes)).Distinct().ToList();
        EnumerateProperties<IGltfV1Accessor>(list);
        ToplevelPropertyCache["Accessors"] = list;
        return list;
      }
    }
    public IEnumerable<IGltfV1BufferView> BufferViews
    {
      get
      {
        if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey("BufferViews"))
          return (IEnumerable<IGltfV1BufferView>)ToplevelPropertyCache["BufferViews"];
        // Accessor views come first and image views after them, so views used by accessors get the
        // lower serials; images with no buffer view add nothing.
        var list = Accessors.Select(a => a.BufferView).Concat(Images.Where(i => i.BufferView != null).Select(i => i.BufferView)).Distinct().ToList();
        EnumerateProperties<IGltfV1BufferView>(list);
        ToplevelPropertyCache["BufferViews"] = list;
        return list;
      }
    }
    public IEnumerable<IGltfV1Buffer> Buffers
    {
      get
      {
        if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey("Buffers"))
          return (IEnumerable<IGltfV1Buffer>)ToplevelPropertyCache["Buffers"];
        var list = BufferViews.Select(b => b.Buffer).Distinct().ToList();
        EnumerateProperties<IGltfV1Buffer>(list);
        ToplevelPropertyCache["Buffers"] = list;
        return list;
      }
    }

    public IGltfPropertyId Id { get; private set; }
    /// <summary>
    /// Appends every buffer after the first onto the first one and moves each of its buffer views
    /// onto the first buffer at the offset where its data now starts. With fewer than two buffers
    /// there is nothing to do.
    /// </summary>
    private void MergeBuffers()
    {
      if (Buffers.Count() < 2) return;
      // combine buffers
      var bufferList = Buffers.ToList();
      // Works on a copied list, so dropping the cached Buffers entry at the end does not disturb
      // the loop.
      var firstBuffer = bufferList.First();
      // iterate all other buffer
      for (int i = 1, n = bufferList.Count; i < n; ++i)
      {
        // append current buffer to first
        var curBuffer = bufferList[i];
        firstBuffer.FillToMultipleBytes(4); // images need to be aligned to 4 bytes
        // The returned offset is where curBuffer's bytes begin inside firstBuffer; it is handed to
        // every view of curBuffer below.
        long curOffset = firstBuffer.Append(curBuffer);
        // for each buffer view in current buffer: adapt buffer and offset
        foreach (var b in BufferViews.Where(v => v.Buffer == curBuffer))
        {
          // The cached BufferViews still point at curBuffer until this call moves them.
          b.ReplaceBuffer(firstBuffer, curOffset);
        }
      }
      // remove cached buffer list to prevent dangling references
      if (ToplevelPropertyCache.ContainsKey("Buffers")) ToplevelPropertyCache.Remove("Buffers");
    }

    public Stream CreateBinaryGltfV1()
    {
      // After merging and dropping the Buffers cache entry, Buffers is rebuilt from views that all
      // reference the first buffer, so it holds at most one buffer.
      MergeBuffers();
      // We're merging multiple, appended buffers into 1 for Unity compatibility. So there can at most be 1 binary blob.
      Stream binaryPart = null;
      if (Buffers.Count() < 1)
      {
        binaryPart = new MemoryStream();
      }
      else
      {
        // according to spec (https://github.com/KhronosGroup/glTF/tree/master/extensions/1.0/Khronos/KHR_binary_glTF)
        // binary buffer must have id "binary_glTF"
        var buffer = Buffers.First();
        // Overridden before ToJObject runs, so the serialized buffer entries use the new id.
        buffer.Id.Override("binary_glTF");
        // Padding happens before Length is read, so the computed total already includes it.
        buffer.FillToMultipleBytes(4);
        binaryPart = buffer.Stream;
      }

      // get json part
      var options = new GltfBuilderOptions() { UseGlTFv1 = true };
      var serializerSettings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, Formatting = Formatting.None };
      // Serialized after the merge, so buffer views carry the merged buffer and shifted offsets.
      var jsonPart = JsonConvert.SerializeObject(ToJObject(options), serializerSettings);

      // alignment (see glTF spec)
      var jsonByteLength = System.Text.Encoding.ASCII.GetByteCount(jsonPart);
      int alignBytes = 0;
      // Pads to a 4-byte boundary, for example 45 bytes gives 45 % 4 = 1, so 3 padding bytes and a
      // jsonLength of 48.
      if (jsonByteLength % 4 != 0) alignBytes = 4 - jsonByteLength % 4;
      var jsonLength = jsonByteLength + alignBytes;

      // lengths:
      // sizeof(glTF) -> 4
      // sizeof(version) -> 4
      // sizeof(length) -> 4
      // sizeof(contentLength) -> 4
      // sizeof(contentFormat) -> 4 (JSON)
      // TOTAL: 20
      var totalLength = 20 + jsonLength + binaryPart.Length;

      // create byte writer as memory stream
      Stream result = new MemoryStream((int)totalLength);

      // write header
      // magic -> "glTF"
      result.Write(System.Text.Encoding.ASCII.GetBytes("glTF"), 0, 4);
      // version
      uint gltfVersion = 1;
      // BitConverter.GetBytes follows the host byte order, so these fields are little-endian only
      // on a little-endian host.
      result.Write(BitConverter.GetBytes(gltfVersion), 0, 4);
      // length
      result.Write(BitConverter.GetBytes((uint)totalLength), 0, 4);

      // write json chunk, header part
      result.Write(BitConverter.GetBytes(jsonLength), 0, 4);
      uint jsonData = 0; // 0 is JSON, 1 is binary
      result.Write(BitConverter.GetBytes(jsonData), 0, 4);
      // write json chunk, data part
      result.Write(System.Text.Encoding.ASCII.GetBytes(jsonPart), 0, jsonByteLength);
      // write alignment bytes
      if (alignBytes > 0)
      {
        for (int i = 0; i < alignBytes; ++i)
        {
          // Spaces are JSON whitespace, so the padded text still parses as the same JSON.
          result.Write(System.Text.Encoding.ASCII.GetBytes(" "), 0, 1);
        }
      }

      // write binary chunk (if any)
      binaryPart.Seek(0, System.IO.SeekOrigin.Begin);
      // Layout 1 has no header before the binary data; its length is the total length minus 20
      // minus jsonLength.
      binaryPart.CopyTo(result);

      return result;
    }
    
    /// <summary>
    /// Differs from the version 1 writer in that the buffer id is not overridden, the JSON and
    /// binary data each get an 8-byte chunk header, and the fixed part is 28 bytes. For example, 45
    /// JSON bytes and a 100-byte buffer give 28 + 48 + 100 = 176.
    /// </summary>
    public Stream CreateBinaryGltfV2()
    {
      MergeBuffers();
      // We're merging multiple, appended buffers into 1 for Unity compatibility. So there can at most be 1 binary blob.
      Stream binaryPart = null;
      if (Buffers.Count() < 1)
      {
        // With no buffers a binary chunk is still written, with length 0.
        binaryPart = new MemoryStream();
      }
      else
      {
        var buffer = Buffers.First();
        buffer.FillToMultipleBytes(4);
        binaryPart = buffer.Stream;
      }
      
      // get json part
      var options = new GltfBuilderOptions() { UseGlTFv1 = false };
      var serializerSettings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, Formatting = Formatting.None };
      var jsonPart = JsonConvert.SerializeObject(ToJObject(options), serializerSettings);
      
      // alignment (see glTF spec)
      var jsonByteLength = System.Text.Encoding.ASCII.GetByteCount(jsonPart);
      int alignBytes = 0;
      if (jsonByteLength % 4 != 0) alignBytes = 4 - jsonByteLength % 4;
      var jsonLength = jsonByteLength + alignBytes;
      
      // lengths:
      // sizeof(glTF) -> 4
      // sizeof(version) -> 4
      // sizeof(length) -> 4
      // sizeof(contentLength) -> 4
      // sizeof(contentFormat) -> 4 (JSON)
      // sizeof(contentLength) -> 4
      // sizeof(contentFormat) -> 4 (BIN)
      // TOTAL: 28
      var totalLength = 28 + jsonLength + binaryPart.Length;
      
      // create byte writer as memory stream
      Stream result = new MemoryStream((int)totalLength);
      
      // write header
      // magic -> "glTF"
      result.Write(System.Text.Encoding.ASCII.GetBytes("glTF"), 0, 4);
      // version
      uint gltfVersion = 2;
      // The version field tells readers to expect the chunked layout written below.
      result.Write(BitConverter.GetBytes(gltfVersion), 0, 4);
      // length
      result.Write(BitConverter.GetBytes((uint)totalLength), 0, 4);
      
      // write json chunk, header part
      result.Write(BitConverter.GetBytes(jsonLength), 0, 4);
      // type JSON -> "JSON"
      result.Write(BitConverter.GetBytes(0x4E4F534A), 0, 4);
      // write json chunk, data part
      result.Write(System.Text.Encoding.ASCII.GetBytes(jsonPart), 0, jsonByteLength);
      // write alignment bytes
      if (alignBytes > 0)
      {
        for (int i = 0; i < alignBytes; ++i)
        {
          result.Write(System.Text.Encoding.ASCII.GetBytes(" "), 0, 1);
        }
      }

      // write binary chunk (if any)
      result.Write(BitConverter.GetBytes((int)binaryPart.Length), 0, 4);
      // type BIN -> "BIN\0"
      result.Write(BitConverter.GetBytes(0x004E4942), 0, 4);
      // Rewinds first, because Append and padding may leave the buffer stream positioned at its
      // end.
      binaryPart.Seek(0, System.IO.SeekOrigin.Begin);
      binaryPart.CopyTo(result);
      
      return result;
    }

    #region ToJson

    /// <summary>
    /// Gathers material extensions by name; when two materials carry an extension with the same
    /// name, the first one seen is kept.
    /// </summary>
    IDictionary<string, IGltfV1Extension> GetExtensions()
    {
      var extensions = new Dictionary<string, IGltfV1Extension>();
      foreach (var material in Materials)
      {
        foreach (var x in material.Extensions)
        {
          if (!extensions.ContainsKey(x.Name))
          {
            extensions.Add(x.Name, x);
          }
        }
      }
      return extensions;
    }
    public JObject ToJObject(IGltfBuilderOptions options)
    {

      // Scenes have no cached list of their own and are numbered here; materials are renumbered in
      // their cached order, giving the same serials as before.
      EnumerateProperties<IGltfV1Scene>(Scenes);
      EnumerateProperties<IGltfV1Material>(Materials);

      var extensions = GetExtensions();
      // Only extensions flagged Required go into extensionsRequired, which the version 2 output
      // writes.
      var extensionsRequired = extensions.Where(kvp => kvp.Value.Required).ToList();

      JObject jsonObject = null;
      if (options.UseGlTFv1)
      {
        // Version 1 writes each collection as an object keyed by Id.Value; two entries with the
        // same Id.Value make ToDictionary throw.
        jsonObject = JObject.FromObject(new
        {
          scene = DefaultScene.Id.VersionSpecificRepresentation(options),
          scenes = Scenes.Select(o => o).ToDictionary(o => o.Id.Value, o => o.ToJObject(options)),
          nodes = Nodes.Select(o => o).ToDictionary(o => o.Id.Value, o => o.ToJObject(options)),
          meshes = Meshes.Select(o => o).ToDictionary(o => o.Id.Value, o => o.ToJObject(options)),
          materials = Materials.Select(o => o).ToDictionary(o => o.Id.Value, o => o.ToJObject(options)),
          accessors = Accessors.Select(o => o).ToDictionary(o => o.Id.Value, o => o.ToJObject(options)),
          bufferViews = BufferViews.Select(o => o).ToDictionary(o => o.Id.Value, o => o.ToJObject(options)),
          buffers = Buffers.Select(o => o).ToDictionary(o => o.Id.Value, o => o.ToJObject(options)),
          // Fixed properties
          asset = new { generator = "ElviDexGltfV1Writer", premultipliedAlpha = true, profile = new { api = "WebGL", version = "1.0.2" }, version = 1 },
          // Extensions: the binary body (KHR_binary_glTF), the materials and any others
          extensionsUsed = new[] { "KHR_binary_glTF" }.Concat(Materials.Any() ? new[] { GltfV1Material.MaterialsCommonExtension } : new string[0]).Concat(extensions.Keys),
        }, new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore });
      }
      else
      {
        // Version 2 writes plain arrays in serial order. Empty materials, textures and images, and
        // empty extension lists, become null and are dropped by NullValueHandling.Ignore.
        jsonObject = JObject.FromObject(new
        {
          scene = DefaultScene.Id.VersionSpecificRepresentation(options),
          scenes = Scenes.Select(o => o.ToJObject(options)),
          nodes = Nodes.Select(o => o.ToJObject(options)),
          meshes = Meshes.Select(o => o.ToJObject(options)),
          materials = Materials.Count() == 0 ? null : Materials.Select(o => o.ToJObject(options)),
          textures = Textures.Count() == 0 ? null : Textures.Select(o => o.ToJObject(options)),
          images = Images.Count() == 0 ? null : Images.Select(o => o.ToJObject(options)),
          accessors = Accessors.Select(o => o.ToJObject(options)),
          bufferViews = BufferViews.Select(o => o.ToJObject(options)),
          buffers = Buffers.Select(o => o.ToJObject(options)),
          // Fixed properties
          asset = new { generator = "ElviDexGltfV2Writer", copyright = "2025 (c) ElviDex GmbH", version = "2.0" },
          // Extensions, if any
          extensionsUsed = extensions.Count > 0 ? extensions.Select(kvp => kvp.Key) : null,
          extensionsRequired = extensionsRequired.Count > 0 ? extensionsRequired.Select(kvp => kvp.Key) : null
        }, new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore });
      }

      // The caller turns this object into text; both binary writers serialize it without
      // indentation and drop null values.
      return jsonObject;
    }
    #endregion
  }
}
