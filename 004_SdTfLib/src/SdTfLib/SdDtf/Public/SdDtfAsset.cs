using System;
using System.Collections.Generic;
using System.Linq;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Factory;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;
using System.IO;
using System.Text;

namespace ElviDex.Public.SdDtf
{
    /// <summary>
    /// The asset that contains all the data of loaded or created sdTF.
    /// </summary>
    internal class SdDtfAsset : ISdDtfAsset
    {
        /// <summary>
        /// The major version of the sdTF format.
        /// </summary>
        private uint MajorVersion
        {
            get
            {
                // This value goes into the binary file header and into the file info's version.
                return 1;
            }
        }

        #region toplevel properties cache

        /// <summary>
        /// Cache of toplevel properties. E.g. Nodes, Buffers, Accessors
        /// </summary>
        Dictionary<string, object> ToplevelPropertyCache { get; set; }

        /// <summary>
        /// Controls whether toplevel properties are stored in a cache.
        /// </summary>
        public bool CacheToplevelProperties { get; private set; }

        #endregion

        /// <summary>
        /// Meta information about this document
        /// </summary>
        public ISdDtfPropertyId PropertyId { get; private set; }

        /// <summary>
        /// Chunks contained in this asset.
        /// Chunks are the only elements in an sdTF that may have multiple
        /// instances, i.e. they can be referrenced by name or can be
        /// defined multiple times.
        /// </summary>
        [JsonProperty(Order = 1, Required = Required.Always)]
        public IEnumerable<ISdDtfChunk> Chunks { get; set; }

        /// <summary>
        /// Get all nodes below the chunks of this sdTF, flattened over all levels of the hierarchy.
        /// The chunks themselves are not included.
        /// </summary>
        public IEnumerable<ISdDtfNode> Nodes
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey("Nodes"))
                    return (IEnumerable<ISdDtfNode>)ToplevelPropertyCache["Nodes"];

                // Chunks are the roots of the walk but are not added to the result. Each pass
                // collects the children of the previous level, and the walk stops when a level has
                // none.
                var nodes = Chunks.Select(c => (ISdDtfNode)c).ToList();
                List<ISdDtfNode> childNodes = new List<ISdDtfNode>();
                var start = nodes;
                do // Loop until there are no new nodes added, i.e. pick up nested nodes on down the hierarchy.
                  {
                    var children = start.Where(c => c.Nodes != null).SelectMany(c => c.Nodes).Distinct().ToList();
                    childNodes.AddRange(children);
                    start = children;
                } while (start.Count() > 0);

                // A node reached from several parents is listed once. Distinct keeps first-seen
                // order, and that order decides the Serial each node gets.
                childNodes = childNodes.Distinct().ToList();

                if (CacheToplevelProperties)
                {
                    // Make collection items addressable (PropertyId.Serial)
                    EnumerateProperties(childNodes);

                    // Later calls return this same list, so Serial values stay fixed until
                    // ClearToplevelPropertyCache runs.
                    ToplevelPropertyCache["Nodes"] = childNodes;
                }

                return childNodes;
            }
        }

        /// <summary>
        /// Get all data items used in nodes of this sdTF.
        /// Data items are contained as fields in nodes so they cannot be enumerated by themselves.
        /// </summary>
        public IEnumerable<ISdDtfDataItem> Items
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey("Items"))
                    return (IEnumerable<ISdDtfDataItem>)ToplevelPropertyCache["Items"];

                // Nodes excludes chunks, so they are concatenated here to pick up items held
                // directly by chunks.
                var items = Chunks.Concat(Nodes).Where(n => n.Items != null).SelectMany(n => n.Items).Distinct().ToList();

                if (CacheToplevelProperties)
                {
                    // Make collection items addressable (PropertyId.Serial)
                    EnumerateProperties(items);

                    ToplevelPropertyCache["Items"] = items;
                }

                return items;
            }
        }

        /// <summary>
        /// Get all accessors in this sdTF from data items and attributes.
        /// Accessors are contained as fields in nodes or properties so they cannot be enumerated by themselves.
        /// </summary>
        public IEnumerable<ISdDtfAccessor> Accessors
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey("Accessors"))
                    return (IEnumerable<ISdDtfAccessor>)ToplevelPropertyCache["Accessors"];

                // Accessors come from data items and from items inside attributes objects. One
                // used by both is listed once.
                var accessors = Items.Where(i => i.Accessor != null).Select(item => item.Accessor).Distinct()
                .Concat(Attributes.Where(a => a.Items != null).SelectMany(att => att.Items).Where(item => item.Accessor != null).Select(item => item.Accessor).Distinct()).Distinct().ToList();


                if (CacheToplevelProperties)
                {
                    // Make collection items addressable (PropertyId.Serial)
                    EnumerateProperties(accessors);

                    ToplevelPropertyCache["Accessors"] = accessors;
                }

                return accessors;
            }
        }

        /// <summary>
        /// Get all bufferViews in this sdTF from all accessors contained in this sdTF.
        /// </summary>
        public IEnumerable<ISdDtfBufferView> BufferViews
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey("BufferViews"))
                    return (IEnumerable<ISdDtfBufferView>)ToplevelPropertyCache["BufferViews"];

                var bufferViews = Accessors.Select(a => a.BufferView).Distinct().ToList();

                if (CacheToplevelProperties)
                {
                    // Make collection items addressable (PropertyId.Serial)
                    EnumerateProperties(bufferViews);

                    ToplevelPropertyCache["BufferViews"] = bufferViews;
                }

                return bufferViews;
            }
        }

        /// <summary>
        /// Get all buffers in this sdTF from all bufferViews contained in this sdTF
        /// </summary>
        public IEnumerable<ISdDtfBuffer> Buffers
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey("Buffers"))
                    return (IEnumerable<ISdDtfBuffer>)ToplevelPropertyCache["Buffers"];

                var buffers = BufferViews.Select(bw => bw.Buffer).Distinct().ToList();

                if (CacheToplevelProperties)
                {
                    // Make collection items addressable (PropertyId.Serial)
                    EnumerateProperties(buffers);

                    ToplevelPropertyCache["Buffers"] = buffers;
                }

                return buffers;
            }
        }

        /// <summary>
        /// Get all type hints found on all nodes contained in this sdTF.
        /// </summary>
        public IEnumerable<ISdDtfTypeHint> TypeHints
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey("TypeHints"))
                    return (IEnumerable<ISdDtfTypeHint>)ToplevelPropertyCache["TypeHints"];

                // Every chunk, node and data item must implement IHasTypeHint, otherwise these
                // casts throw InvalidCastException.
                var typehints = Chunks.Concat(Nodes).Where(c => ((IHasTypeHint)c).TypeHint != null)
                .Select(c => ((IHasTypeHint)c).TypeHint).Distinct()
                .Concat(Items.Where(c => ((IHasTypeHint)c).TypeHint != null)
                .Select(c => ((IHasTypeHint)c).TypeHint).Distinct())
                .Concat(Attributes.Where(a => a.Items != null).SelectMany(att => att.Items)
                .Where(item => item != null && ((IHasTypeHint)item).TypeHint != null).Select(item => ((IHasTypeHint)item).TypeHint).Distinct()).Distinct().ToList();

                if (CacheToplevelProperties)
                {
                    // Make collection items addressable (PropertyId.Serial)
                    EnumerateProperties(typehints);

                    ToplevelPropertyCache["TypeHints"] = typehints;
                }

                return typehints;
            }
        }

        /// <summary>
        /// Get all attributes objects found in chunk and data item objects in this sdTF.
        /// </summary>
        public IEnumerable<ISdDtfAttributes> Attributes
        {
            get
            {
                if (CacheToplevelProperties && ToplevelPropertyCache.ContainsKey("Attributes"))
                    return (IEnumerable<ISdDtfAttributes>)ToplevelPropertyCache["Attributes"];

                var attributes = Items.Where(i => i.Attributes != null).Select(i => i.Attributes).Distinct()
                .Concat(Chunks.Concat(Nodes).Where(chunk => chunk.Attributes != null).Select(chunk => chunk.Attributes).Distinct()).ToList();

                if (CacheToplevelProperties)
                {
                    // Make collection items addressable (PropertyId.Serial)
                    EnumerateProperties(attributes);

                    ToplevelPropertyCache["Attributes"] = attributes;
                }

                return attributes;
            }
        }

        public SdDtfAsset()
        {
            // Caching stays off here, so each getter recomputes its list and never assigns Serial
            // values. Chunks must be set before any getter is read.
            ToplevelPropertyCache = new Dictionary<string, object>();
        }

        public SdDtfAsset(IEnumerable<ISdDtfChunk> chunks)
        {
            Chunks = chunks;

            // Caching is turned on only after Chunks is set, and the cache starts empty.
            EnableCache();
        }

        public SdDtfAsset(JObject content, ISdDtfDeserializationContext context)
        {
            LoadFromJObject(content, context);

            // The cache is enabled only after loading, so nothing computed during loading is
            // cached.
            EnableCache();
        }

        public ISdtfFileInfo FileInfo { get; private set; }

        /// <summary>
        /// Merges all buffers into one buffer.
        /// Buffers must no be referenced in synonym by bufferviews.
        /// </summary>
        /// <returns>True if buffers were merged, false if there were fewer than two buffers</returns>
        public bool MergeBuffers()
        {
            // With zero or one buffer, this returns false and leaves the views and the cache
            // untouched.
            if (Buffers.Count() < 2)
                return false;

            var buffers = Buffers.ToList();

            // The first buffer becomes the merge target and keeps its own views. Every later
            // buffer is appended to it after the target is filled to a 4-byte boundary.
            var mergedBuffer = buffers.First();

            // Combine all buffers into the first buffers
            for (int i = 1, n = buffers.Count; i < n; i++) // Skip first
            {
                var buffer = buffers[i];

                // Fill streams to multiple of 4
                mergedBuffer.FillToMultipleBytes(4);

                // Save stream length of buffer[i] for use on bufferviews
                var preAddStreamPosition = mergedBuffer.Append(buffer);

                // Update bufferViews referencing buffer[i]
                foreach (var bufferView in BufferViews.Where(b => b.Buffer == buffer))
                {
                    // The view now points at the merged buffer, together with the position that
                    // Append returned for this buffer's data.
                    bufferView.ReplaceBuffer(mergedBuffer, preAddStreamPosition);
                }
            }

            // Clear toplevel buffers cache
            if (ToplevelPropertyCache.ContainsKey("Buffers"))
                ToplevelPropertyCache.Remove("Buffers");

            return true;
        }

        public Stream CreateBinarySdDtf(ISdDtfSerializationOptionsReadOnly options, ISdDtfComponentFactory componentFactory)
        {
            return CreateBinarySdDtf(options, componentFactory, null);
        }

        public Stream CreateBinarySdDtf(ISdDtfSerializationOptionsReadOnly options, ISdDtfComponentFactory componentFactory, ISdtfFileInfo fileInfo)
        {
            // Serialize all bufferviews
            foreach (var bufferview in BufferViews)
            {
                // Each view fills its buffer before MergeBuffers appends the buffer streams, so
                // the merge works on the written data.
                bufferview.PrepareBuffer(componentFactory.CreateSerializationContext(this, options, fileInfo));
            }

            // Merge the streams into one buffer
            if (MergeBuffers())
                ClearToplevelPropertyCache(); // Reset cache if the ISdDtfBufferView objects have been altered due to merging.

            // Serialize sdtf json
            var json = CreateJsonSdDtf(options, componentFactory, fileInfo);
            // The header length is in bytes, so this takes the UTF-8 byte count, not the character
            // count. The two differ as soon as the JSON holds non-ASCII text.
            var jsonLength = Encoding.UTF8.GetByteCount(json);

            // Data must be 4-byte aligned (https://registry.khronos.org/glTF/specs/2.0/glTF-2.0.html#structured-json-content)
            var padding = 0;
            if (jsonLength % 4 != 0)
            {
                // Rounds the JSON length up to the next multiple of 4 so the binary buffer starts
                // on a 4-byte boundary. For example, 37 bytes give padding 3 and a stored length
                // of 40, and 40 bytes need no padding.
                padding = 4 - jsonLength % 4;
            }

            // From here jsonLength includes the padding. The header reports the padded length, and
            // the content write subtracts the padding again.
            jsonLength += padding;

            // Write to memory buffer
            Stream streamToByteArray = null;
            // After merging there is at most one buffer. With none, an empty stream makes the
            // binary part zero bytes long.
            if (Buffers.Count() < 1)
            {
                streamToByteArray = new MemoryStream();
            }
            else
            {
                // Buffers are already merged, so there is only one buffer at most
                var buffer = Buffers.First();

                // Fill streams to multiple of 4
                buffer.FillToMultipleBytes(4);

                // Header = 20 bytes , 5 x 4-byte fields
                // File Header = 12 bytes , 3 x 4-byte fields
                streamToByteArray = buffer.Stream;
            }

            var outputFileStream = new MemoryStream();

            // FILE HEADER
            byte[] magic = Encoding.ASCII.GetBytes("sdtf");
            outputFileStream.Write(magic, 0, 4);
            // BitConverter uses the platform's byte order for every header field written here.
            byte[] version = BitConverter.GetBytes(MajorVersion);
            outputFileStream.Write(version, 0, 4);
            // The total counts 12 bytes of file header, 8 bytes for the JSON length and format
            // fields, the padded JSON and the binary buffer. For example, 37 bytes of JSON padded
            // to 40 and a 100-byte buffer give 20 + 40 + 100 = 160.
            byte[] totalFileLength = BitConverter.GetBytes((uint)(20 + jsonLength + (int)streamToByteArray.Length));
            outputFileStream.Write(totalFileLength, 0, 4);

            // HEADER
            outputFileStream.Write(BitConverter.GetBytes(jsonLength), 0, 4);
            UInt32 dataFormat = 0; // 0 = JSON

            outputFileStream.Write(BitConverter.GetBytes(dataFormat), 0, 4);

            // CONTENT
            outputFileStream.Write(Encoding.UTF8.GetBytes(json), 0, jsonLength - padding);

            // PADDING
            if (padding > 0)
            {
                for (int i = 0; i < padding; i++) // Write a byte for each missing slot in padding 
                {
                    // Spaces are JSON whitespace, so a reader can parse the padded block as it
                    // stands.
                    outputFileStream.Write(Encoding.ASCII.GetBytes(" "), 0, 1);
                }
            }

            // BUFFER
            streamToByteArray.Seek(0, SeekOrigin.Begin);
            // The buffer stream is rewound first so the whole buffer is copied whatever its
            // current position.
            streamToByteArray.CopyTo(outputFileStream);

            // reset the file stream pointer to position 0
            outputFileStream.Seek(0, SeekOrigin.Begin);

            // The stream is rewound so callers can read the file from its start.
            return outputFileStream;
        }

        public string CreateJsonSdDtf(ISdDtfSerializationOptionsReadOnly options, ISdDtfComponentFactory componentFactory)
        {
            return CreateJsonSdDtf(options, componentFactory, null);
        }

        public string CreateJsonSdDtf(ISdDtfSerializationOptionsReadOnly options, ISdDtfComponentFactory componentFactory, ISdtfFileInfo fileInfo)
        {
            // Only a serialization context is passed, so this converter serves writing.
            var jsonConverter = componentFactory.CreateJsonConverter(null, componentFactory.CreateSerializationContext(this, options, fileInfo));

            var jsonString = JsonConvert.SerializeObject(this, Formatting.None, jsonConverter);

            return jsonString;
        }
        public JToken GetJson(ISdDtfSerializationContext context)
        {
            // Without file info in the context, a new one is created. Either way its version is
            // set to MajorVersion.
            var fileInfo = context.FileInfo != null ? context.FileInfo : context.ComponentFactory.CreateFileInfo("SdDtfAsset", null);
            fileInfo?.SetVersion(MajorVersion);

            // The relevant properties are serialized here manually. I wanted to do this
            // using the JsonConverter, but the ISdDtfBase interface types needed to be
            // serialized to JTokens.
            var o = JObject.FromObject(new
            {
                attributes = Attributes.Select(a => a.GetJson(context)),
                typeHints = TypeHints.Select(c => c.GetJson(context)),
                chunks = Chunks.Select(c => c.GetJson(context)),
                nodes = Nodes.Select(n => n.GetJson(context)),
                items = Items.Select(i => i.GetJson(context)),
                accessors = Accessors.Select(a => a.GetJson(context)),
                bufferViews = BufferViews.Select(bw => bw.GetJson(context)),
                buffers = Buffers.Select(b => b.GetJson(context)),
                asset = fileInfo?.GetJson(context)
            }, new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore });

            return o;
        }

        public ISdDtfAsset LoadFromJObject(JObject content, Stream binarySdDtfBuffer, ISdDtfComponentFactory componentFactory)
        {
            var jsonConverter = componentFactory.CreateDeserializationContext(binarySdDtfBuffer);

            var converter = componentFactory.CreateJsonConverter(jsonConverter, null);

            // The kinds are read in this fixed order, and each list is stored in the context
            // before the next kind is read. Every key read here must exist in content, because a
            // missing key gives null and ToString then throws. Only "asset" is optional.
            jsonConverter.TypeHints = JsonConvert.DeserializeObject<List<ISdDtfTypeHint>>(content["typeHints"].ToString(), converter);
            jsonConverter.Buffers = JsonConvert.DeserializeObject<List<ISdDtfBuffer>>(content["buffers"].ToString(), converter);
            jsonConverter.BufferViews = JsonConvert.DeserializeObject<List<ISdDtfBufferView>>(content["bufferViews"].ToString(), converter);
            jsonConverter.Accessors = JsonConvert.DeserializeObject<List<ISdDtfAccessor>>(content["accessors"].ToString(), converter);
            jsonConverter.Attributes = JsonConvert.DeserializeObject<List<ISdDtfAttributes>>(content["attributes"].ToString(), converter);
            jsonConverter.Items = JsonConvert.DeserializeObject<List<ISdDtfDataItem>>(content["items"].ToString(), converter);
            jsonConverter.Nodes = JsonConvert.DeserializeObject<List<ISdDtfNode>>(content["nodes"].ToString(), converter);
            Chunks = JsonConvert.DeserializeObject<List<ISdDtfChunk>>(content["chunks"].ToString(), converter);

            if (content.TryGetValue("asset", out var _))
            {
                FileInfo = JsonConvert.DeserializeObject<ISdtfFileInfo>(content["asset"].ToString(), converter);
            }

            return this;
        }

        public ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext context)
        {
            return LoadFromJObject(content, context.BinarySdDtfBuffer, context.ComponentFactory);
        }

        private void EnableCache()
        {
            ToplevelPropertyCache = new Dictionary<string, object>();
            CacheToplevelProperties = true;
        }

        public void Dispose()
        {
        }

        /// <param name="name">The name of the chunk to look for</param>
        /// <param name="checkAttributes">If true, attributes are checked for chunk with given name</param>
        /// <param name="foundChunk">The chunk that was found</param>
        /// <returns>True if chunk was found, false otherwise</returns>
        public bool TryGetChunkByName(string name, bool checkAttributes, out ISdDtfChunk foundChunk)
        {
            foundChunk = null;
            if (name == null)
                return false;

            // Chunk names match exactly and case-sensitively. Attribute lookups match keys
            // case-insensitively and values exactly after ToString.
            foundChunk = Chunks.Where(chunk => chunk.Name == name)
            .FirstOrDefault();
            // Return if found
            if (foundChunk != null)
                return true;

            if (checkAttributes && TryGetChunkByAttribute("Name", name, out foundChunk))
                return true;

            return false;
        }

        /// <param name="key">Name of the attribute, e.g. "name"</param>
        /// <param name="value">Value of the attribute, e.g. "My Chunk"</param>
        /// <returns>Chunk or null if not found</returns>
        public bool TryGetChunkByAttribute(string key, string value, out ISdDtfChunk foundChunk)
        {
            foundChunk = Chunks.Where(chunk =>
            {
                if (chunk.Attributes == null)
                    return false;

                if (chunk.Attributes.ToDictionary().Where(kvp => kvp.Key.ToLowerInvariant() == key.ToLowerInvariant() && kvp.Value.ToString() == value).Count() > 0)
                    return true;

                return false; // Not found
            })
            // Return first match
            .FirstOrDefault();

            return foundChunk != null;
        }

        /// <param name="chunkIdParsed">The chunk id provided, if any. If none, must be null.</param>
        /// <param name="chunkNameParsed">The chunk name provided, if any. If none, must be null.</param>
        /// <param name="chunkIdDefault">The default chunk id provided by the target env.</param>
        /// <param name="chunkNameDefault">The default chunk name provided by the target env.</param>
        /// <param name="foundChunk">The chunk that was found</param>
        /// <returns>True if chunk was found, false otherwise</returns>
        public bool TryGetChunkBySelectionLogic(string chunkIdParsed, string chunkNameParsed, string chunkIdDefault, string chunkNameDefault, out ISdDtfChunk foundChunk)
        {
            // A single chunk is returned whatever ids or names are passed. If a provided id or
            // name matches nothing, the method returns false without trying the defaults. The
            // defaults are used only when both provided values are null.
            foundChunk = null;

            // If there is only a single chunk, we can make an exception in selection logic 
            if (Chunks.Count() == 1)
            {
                foundChunk = Chunks.First();
                return true;
            }

            // Select by provided chunk id
            if (chunkIdParsed != null && TryGetChunkByName(chunkIdParsed, false, out foundChunk))
            {
                return true;
            }

            // Select by provided chunk name
            if (chunkNameParsed != null && TryGetChunkByAttribute("Name", chunkNameParsed, out foundChunk))
            {
                return true;
            }

            // If both (provided) keys are null,
            if (chunkIdParsed == null && chunkNameParsed == null)
            {
                // Try with default values for chunk id

                if (TryGetChunkByName(chunkIdDefault, true, out foundChunk))
                {
                    return true;
                }

                // Try with default values for chunk name
                if (TryGetChunkByName(chunkNameDefault, true, out foundChunk))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Truncates caches for top-level properties. E.g. Nodes, Buffers, Accessors
        /// </summary>
        /// Returns the number of items in the cache
        public int ClearToplevelPropertyCache()
        {
            // The count is taken before clearing so callers learn how many cached lists were
            // dropped.
            var count = ToplevelPropertyCache.Count;
            ToplevelPropertyCache.Clear();
            return count;
        }

        /// <summary>
        /// Iterates over a collection of properties and sets each index as Serial Property value in <see cref="ISdDtfPropertyId"/>.
        /// </summary>
        /// <typeparam name="T">The property type</typeparam>
        /// <param name="props">The properties to number</param>
        private void EnumerateProperties<T>(IEnumerable<T> props) where T : ISdDtfBase
        {
            if (props == null) return;

            var i = 0;
            foreach (var node in props)
            {
                // Serial is the zero-based position in the list just built. For example, three
                // buffers get 0, 1 and 2.
                node.PropertyId.Serial = i++;
            }
        }
    }
}
