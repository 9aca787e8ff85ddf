namespace ElviDex.Public.Interfaces.Grasshopper.IO
{
    /// <summary>
    /// A component whose parameters are the document's inputs (added to the document payload as input parameters).
    /// </summary>
    public interface IGhSerializableInputInterface : IGhSerializableInputOutputInterface
    {
    }
}
