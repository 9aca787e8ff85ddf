namespace ElviDex.SDK.Stargate.Dto.Commands
{
    /// <summary>
    /// Represents the data of the "GetData" reply.
    /// </summary>
    public class GetDataReplyDto
    {
        /// <summary>
        /// Information about the asset
        /// </summary>
        public GetDataAssetReplyDto Asset { get; set; }

        /// <summary>
        /// Information about the result
        /// </summary>
        public GetDataInfoReplyDto Info { get; set; }
    }

    /// <summary>
    /// Represents the data of the "Asset" part of the reply's payload.
    /// </summary>
    public class GetDataAssetReplyDto
    {
        /// <summary>
        /// The ID of the asset
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The chunk-information of the asset
        /// </summary>
        public GetDataAssetChunkReplyDto Chunk { get; set; }
    }

    /// <summary>
    /// Represents the data of the "Chunk" part of the reply's payload.
    /// </summary>
    public class GetDataAssetChunkReplyDto
    {
        /// <summary>
        /// The ID of the chunk
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The name of the chunk
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// Represents the data of the "Info" part of the reply's payload.
    /// </summary>
    public class GetDataInfoReplyDto
    {
        /// <summary>
        /// The number of chunks returned
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// The result of the "GetData" command.
        /// </summary>
        public GetDataResultEnum Result { get; set; }

        /// <summary>
        /// An optional message, e.g., for displaying warnings
        /// </summary>
        public string Message { get; set; }
    }        
}
