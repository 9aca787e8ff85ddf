using System.Collections.Generic;

namespace ElviDex.SDK.Stargate.Dto.Commands
{
    /// <summary>
    /// Represents the data of the "BakeData" command.
    /// </summary>
    public class BakeDataCommandDto
    {
        /// <summary>
        /// Target model
        /// </summary>
        public BakeDataModelCommandDto Model { get; set; }

        /// <summary>
        /// Parameters to override before computing output
        /// </summary>
        public IDictionary<string, string> Parameters { get; set; }

        /// <summary>
        /// Target output
        /// </summary>
        public BakeDataOutputCommandDto Output { get; set; }
    }

    /// <summary>
    /// Represents the data of the "Model" part of the command's payload.
    /// </summary>
    public class BakeDataModelCommandDto
    {
        /// <summary>
        /// ID of model the data is baked for
        /// </summary>
        public string Id { get; set; }
    }

    /// <summary>
    /// Represents the data of the "Output" part of the command dto.
    /// </summary>
    public class BakeDataOutputCommandDto
    {
        /// <summary>
        /// ID of the output
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Chunk to bake - null if all chunks of the output should be baked
        /// </summary>
        public BakeDataOutputChunkCommandDto Chunk { get; set; }
    }


    /// <summary>
    /// Represents the data of the "Chunk" part of the command dto.
    /// </summary>
    public class BakeDataOutputChunkCommandDto
    {
        /// <summary>
        /// ID of the output
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Name of the chunk- null if all chunks of the output should be baked
        /// </summary>
        public string Name { get; set; }
    }
}
