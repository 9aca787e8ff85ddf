/*
 * Declares creation of a document payload with no arguments.
 */
namespace ElviDex.Public.Model
{
    public interface IDocumentPayloadTypedFactory
    {
        IDocumentPayload Create();
    }
}
