namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// The value of a parameter sent to the geometry backend (see <see cref="ParameterData"/>).
    /// </summary>
    public interface IParameterData
    {
        string Id { get; }

        string StringValue { get; }

        string AssetId { get; }

        IParameterDataAdvanced AdvancedValue { get; }
    }

    /// <summary>
    /// Advanced representation of parameter data (see <see cref="ParameterDataAdvanced"/>).
    /// </summary>
    public interface IParameterDataAdvanced
    {
        object Value { get; }

        IParameterDataAdvancedAsset Asset { get; }
    }

    /// <summary>
    /// Advanced representation of an asset (see <see cref="ParameterDataAdvancedAsset"/>).
    /// </summary>
    public interface IParameterDataAdvancedAsset
    {
        string AssetId { get; }

        IParameterDataAdvancedAssetChunk Chunk { get; }
    }

    /// <summary>
    /// Advanced representation of a chunk (see <see cref="ParameterDataAdvancedAssetChunk"/>).
    /// </summary>
    public interface IParameterDataAdvancedAssetChunk
    {
        string Id { get; }

        string Name { get; }
    }
}
