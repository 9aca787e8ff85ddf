namespace ElviDex.SDK.Stargate.Dto.Commands
{
    /// <summary>
    /// Represents the data of the "DummyBatchReplyExample" reply.
    /// </summary>
    public class DummyBatchReplyExampleReplyDto
    {
        /// <summary>
        /// The name of the mesh
        /// </summary>
        public string Mesh { get; set; }

        
        /// <summary>
        /// Whether the mesh is visible
        /// </summary>
        public bool Visible { get; set; }
    }        
}
