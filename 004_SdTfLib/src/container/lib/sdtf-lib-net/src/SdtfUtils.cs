/*
 * Supplies helpers that connect SDTF data to common components. It finds a type hint shared by all
 * items, serializes int arrays to JSON, converts data items into hyper objects with their
 * attributes, and wraps asset chunks. The chunk-wrapper overloads funnel into one path: streams
 * are read into assets through the injected reader, assets are turned into an array, and each
 * chunk of each asset becomes one wrapper. Every wrapper receives this utilities instance.
 */
using System.Collections.Generic;
using ElviDex.Common.Attributes;
using System.Linq;
using ElviDex.Newtonsoft.Json;
using ElviDex.Common;
using ElviDex.Public.SdDtf.Reader;

namespace ElviDex.Public.SdDtf.Util
{
    /// <summary>
    /// A ISdtfUtils implementation providing additional assisting methods based on SDTF knowledge.
    /// </summary>
    public class SdtfUtilsSingleton : ISdtfUtils
    {
        public SdtfUtilsSingleton(ISdCommonComponentsFactory sdCommonComponentsFactory, ISdDtfReader sdDtfReader)
        {
            SdCommonComponentsFactory = sdCommonComponentsFactory;
            this.SdDtfReader = sdDtfReader;
        }

        private ISdCommonComponentsFactory SdCommonComponentsFactory { get; set; }
        private ISdDtfReader SdDtfReader { get; set; }

        public bool TryGetCommonTypeHint(IEnumerable<IHasTypeHint> dataItems, out ISdDtfTypeHint commonTypeHint)
        {
            commonTypeHint = null;
            // Distinct uses default equality. Hints A, A, A give one entry and return true with A.
            // Hints A, B return false. Empty input gives zero entries, so the method returns false
            // with null. If every item has a null hint, null counts as the single distinct value,
            // so the method returns true with null.
            var typeHints = dataItems.Select(di => di.TypeHint).Distinct();
            if (typeHints.Count() == 1)
            {
                commonTypeHint = typeHints.FirstOrDefault();
                return true;
            }

            return false;
        }

        public string StringifyIntArray(int[] path)
        {
            // Newtonsoft writes a JSON array, so new[] { 0, 2 } becomes "[0,2]".
            return JsonConvert.SerializeObject(path);
        }

        public IHyperObject CreateHyperObject(ISdDtfDataItem dataItem)
        {
            object val = dataItem.Value;
            var attributes = dataItem.Attributes;
            ISdObjectAttributes sdObjAttributes = null;
            // A data item without attributes yields a hyper object whose attributes are null
            // instead of an empty set.
            if (attributes != null)
            {
                sdObjAttributes = CreateSdAttributesFromSdtfAttributes(attributes);
            }
            var hObj = SdCommonComponentsFactory.CreateHyperObject(val, sdObjAttributes);
            return hObj;
        }

        private ISdObjectAttributes CreateSdAttributesFromSdtfAttributes(ISdDtfAttributes attributes)
        {
            // The SDTF attributes are flattened to a dictionary before the common factory builds
            // object attributes from it.
            return SdCommonComponentsFactory.CreateSdObjectAttributes(attributes.ToDictionary());
        }

        public IChunkWrapper CreateChunkWrapper(ISdDtfChunk chunk)
        {
            return new ChunkWrapper(chunk, this);
        }

        public IEnumerable<IChunkWrapper> CreateChunkWrappers(IEnumerable<ISdDtfAsset> assets)
        {
            return CreateChunkWrappers(assets.ToArray());
        }

        public IEnumerable<IChunkWrapper> CreateChunkWrappers(params ISdDtfAsset[] assets)
        {
            // The list is built eagerly. Wrappers follow asset order, then chunk order within each
            // asset, and an asset with no chunks contributes nothing.
            List<IChunkWrapper> wrappers = new List<IChunkWrapper>();
            foreach (var asset in assets)
            {
                foreach (var chunk in asset.Chunks)
                {
                    var chunkWrapper = CreateChunkWrapper(chunk);
                    wrappers.Add(chunkWrapper);
                }
            }

            return wrappers;
        }

        public IEnumerable<IChunkWrapper> CreateChunkWrappers(IEnumerable<System.IO.Stream> assetStreams)
        {
            return CreateChunkWrappers(assetStreams.ToArray());
        }

        public IEnumerable<IChunkWrapper> CreateChunkWrappers(params System.IO.Stream[] assetStreams)
        {
            // ToList reads every stream into an asset before any wrapping begins. This call
            // resolves to the IEnumerable<ISdDtfAsset> overload.
            var assets = assetStreams.Select((stream) => SdDtfReader.ReadFromStream(stream)).ToList();
            return CreateChunkWrappers(assets);
        }
    }
}
