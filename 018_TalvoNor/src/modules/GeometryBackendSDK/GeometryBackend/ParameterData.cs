using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// Representation of parameter data.
    /// </summary>
    public class ParameterData : IParameterData
    {
        /// <summary>
        /// Id.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// String value.
        /// </summary>
        public string StringValue { get; }

        /// <summary>
        /// Optional asset id if string represents an asset id.
        /// </summary>
        public string AssetId { get; protected set; }

        /// <summary>
        /// More advanced representation of parameter data.
        /// </summary>
        public IParameterDataAdvanced AdvancedValue { get; }

        /// <summary>
        /// Constructor for cases where the parameter is not an asset.
        /// </summary>
        /// <param name="id">Parameter id.</param>
        /// <param name="stringValue">String value of the parameter.</param>
        public ParameterData(string id, string stringValue) : this(id, stringValue, null, null)
        { }

        /// <summary>
        /// Constructor for cases where the parameter is an asset but no advanced value is required.
        /// </summary>
        /// <param name="id">Parameter id.</param>
        /// <param name="stringValue">Asset id format string value.</param>
        /// <param name="assetId">The asset id.</param>
        public ParameterData(string id, string stringValue, string assetId) : this(id, stringValue, assetId, null)
        { }

        /// <summary>
        /// Constructor for cases where the parameter is an asset and an advanced value is required.
        /// </summary>
        /// <param name="id">Parameter id.</param>
        /// <param name="stringValue">Asset id format string value.</param>
        /// <param name="assetId">The asset id.</param>
        /// <param name="advancedValue">The advanced value.</param>
        public ParameterData(string id, string stringValue, string assetId, IParameterDataAdvanced advancedValue)
        {
            Id = id;
            StringValue = stringValue;
            AssetId = assetId;
            AdvancedValue = advancedValue;
        }
    }

    /// <summary>
    /// Advanced representation of a parameter data.
    /// </summary>
    public class ParameterDataAdvanced : IParameterDataAdvanced
    {
        /// <summary>
        /// Value.
        /// </summary>
        [JsonProperty("value")]
        public object Value { get; }

        /// <summary>
        /// Advanced asset representation.
        /// </summary>
        [JsonProperty("asset")]
        public IParameterDataAdvancedAsset Asset { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="asset">Asset.</param>
        public ParameterDataAdvanced(object value, IParameterDataAdvancedAsset asset)
        {
            Value = value;
            Asset = asset;
        }
    }

    /// <summary>
    /// Advanced representation of an asset.
    /// </summary>
    public class ParameterDataAdvancedAsset : IParameterDataAdvancedAsset
    {
        /// <summary>
        /// Asset id.
        /// </summary>
        [JsonProperty("id")]
        public string AssetId { get; }

        /// <summary>
        /// Advanced chunk representation.
        /// </summary>
        [JsonProperty("chunk")]
        public IParameterDataAdvancedAssetChunk Chunk { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="assetId">The asset id.</param>
        /// <param name="chunk">The chunk.</param>
        public ParameterDataAdvancedAsset(string assetId, IParameterDataAdvancedAssetChunk chunk)
        {
            AssetId = assetId;
            Chunk = chunk;
        }
    }

    /// <summary>
    /// Advanced representation of a chunk.
    /// </summary>
    public class ParameterDataAdvancedAssetChunk : IParameterDataAdvancedAssetChunk
    {
        /// <summary>
        /// Chunk id.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; }

        /// <summary>
        /// Chunk name.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">Id.</param>
        /// <param name="name">Name.</param>
        public ParameterDataAdvancedAssetChunk(string id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
