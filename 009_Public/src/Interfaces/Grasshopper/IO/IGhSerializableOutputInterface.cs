namespace ElviDex.Public.Interfaces.Grasshopper.IO
{
    /// <summary>
    /// A component whose parameters are the document's outputs (added to the document payload as output parameters).
    /// </summary>
    public interface IGhSerializableOutputInterface : IGhSerializableInputOutputInterface
    {
    }
}
