/*
 * Bundles the document payload manager and an ITalvoNor instance into one IExternalServices holder
 * whose get-only properties are fixed by the constructor.
 */
using ElviDex.Public.Interfaces.Grasshopper.IO;
using ElviDex.SDK;
using DalraDor.Service.Interfaces;

namespace DalraDor.Service
{
    public class ExternalServicesSingleton : IExternalServices
    {
        public ExternalServicesSingleton(
            IGhDocumentPayloadManager ghDocumentPayloadManager, 
            ITalvoNor talvoNor)
        {
            GhDocumentPayloadManager = ghDocumentPayloadManager;
            TalvoNor = talvoNor;
        }

        public IGhDocumentPayloadManager GhDocumentPayloadManager { get; }
        public ITalvoNor TalvoNor { get; }
    }
}
