/*
 * Contract for reading, saving and testing a payload tied to a Grasshopper document, with a
 * per-document cache that can be trimmed or flushed.
 */
using Grasshopper.Kernel;
using ElviDex.Public.Model;

namespace ElviDex.Public.Interfaces.Grasshopper.IO
{
	public interface IGhDocumentPayloadManager
    {
		IDocumentPayload GetDocumentPayload(GH_Document doc, bool keepInCache);
		bool SaveDocumentPayload(GH_Document doc, IDocumentPayload payload);
		bool FlushCache();
		bool RemoveFromCache(GH_Document doc);
		bool RemoveFromDocumentAndCache(GH_Document doc);
		bool HasDocumentPayload(GH_Document doc);
	}
}
