using Grasshopper.Kernel;
using ElviDex.Public.Interfaces.Grasshopper.IO;
using ElviDex.Public.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Grasshopper
{
    public class GhDocumentPayloadManagerSingleton : Public.Interfaces.Grasshopper.IO.IGhDocumentPayloadManager
    {
        #region Members ---------------------------------------------------
        /// <summary>
        /// Dictionary mapping from a GhDocumnt to the DocumentPayload
        /// </summary>
        private ConcurrentDictionary<Guid, IDocumentPayload> GhDocGuidToPayloadMap =
            new ConcurrentDictionary<Guid, IDocumentPayload>();

        private ConcurrentDictionary<Guid, GH_Document> GhDocPayloadUpdateDict =
            new ConcurrentDictionary<Guid, GH_Document>();

        /// <summary>
        /// The document payload typed factory
        /// </summary>
        private IDocumentPayloadTypedFactory DocumentPayloadTypedFactory { get; set; }

        #endregion Members

        public GhDocumentPayloadManagerSingleton(
            IDocumentPayloadTypedFactory documentPayloadTypedFactory)
        {
            DocumentPayloadTypedFactory = documentPayloadTypedFactory;
        }


        #region Methods ---------------------------------------------------

        /// <summary>
        /// This method iterated over all components in doc and adds their parameter definitions 
        /// to payload
        /// </summary>
        private void AddParameterDefinitionsToPayload(IDocumentPayload payload, GH_Document doc)
        {
            foreach (var obj in doc.Objects)
            {
                if (obj is IGhSerializableInputInterface)
                {
                    var param = obj as IGhSerializableInputInterface;
                    payload.AddInputParameters(param.GetSdParameters());
                }
                else if (obj is IGhSerializableOutputInterface)
                {
                    var param = obj as IGhSerializableOutputInterface;
                    payload.AddOutputParameters(param.GetSdParameters());
                }
            }
        }


        /// <summary>
        /// This method returns the DocumentPayload attached to the given Grasshopper document.
        /// If no DocumentPayload is attached to the given doc, an empty payload is returned. 
        /// </summary>
        public IDocumentPayload GetDocumentPayload(GH_Document doc, bool keepInCache)
        {
            if (GhDocGuidToPayloadMap.ContainsKey(doc.DocumentID) && GhDocGuidToPayloadMap[doc.DocumentID] != null)
            {
                return GhDocGuidToPayloadMap[doc.DocumentID].Clone();
            }

            IDocumentPayload payload = null;
            var payloadGoo = new DocumentPayloadGoo();

            if (payloadGoo.Read(doc.ValueTable))
            {
                payload = payloadGoo.Value;
            }

            if (payload == null)
            {
                var payloadParam = doc.Objects
                    .Where(o => o is DocumentPayloadParam)
                    .Select(o => (DocumentPayloadParam)o)
                    .FirstOrDefault();

                if (payloadParam != null)
                {
                    // use the payload from the component's persistent data
                    var persistentPayload =
                        payloadParam
                            .PersistentData
                            .FirstOrDefault();

                    if (persistentPayload != null && persistentPayload.Value != null)
                    {
                        payload = persistentPayload.Value;
                    }
                    else
                    {
                        payload = DocumentPayloadTypedFactory.Create();
                    }

                    if (keepInCache) GhDocPayloadUpdateDict[doc.DocumentID] = doc;
                }
                else
                {
                    payload = DocumentPayloadTypedFactory.Create();
                }
            }

            //add parameter definitions, from IGhSerializableInputInterface and IGhSerializableOutputInterface
            AddParameterDefinitionsToPayload(payload, doc);

            if (keepInCache) GhDocGuidToPayloadMap[doc.DocumentID] = payload;

            return payload.Clone();
        }

        /// <summary>
        /// This method attaches the given payload to the given Grasshopper document. 
        /// </summary>
        public bool SaveDocumentPayload(GH_Document doc, IDocumentPayload payload)
        {
            GhDocGuidToPayloadMap[doc.DocumentID] = payload.Clone();
            GhDocPayloadUpdateDict[doc.DocumentID] = doc;

            return false;
        }


        /// <summary>
        /// This method tries to write the dirty payloads to the GH documents.
        /// </summary>
        public bool FlushCache()
        {
            var failedDict = new ConcurrentDictionary<Guid, GH_Document>();
            foreach (var entry in GhDocPayloadUpdateDict)
            {
                var id = entry.Key;
                var doc = entry.Value;
                if (GhDocGuidToPayloadMap.ContainsKey(id))
                {
                    //do not update during solution computation
                    if (doc.SolutionDepth > 0)
                    {
                        failedDict[id] = doc;
                    }
                    else
                    {
                        RemoveLegacyPayloadComponent(doc);
                        var payloadGoo = new DocumentPayloadGoo(GhDocGuidToPayloadMap[id]);
                        payloadGoo.Write(doc.ValueTable);
                        doc.IsModified = true;
                    }
                }
            }

            //keep failed attempts for next try ..
            GhDocPayloadUpdateDict = failedDict;
            return failedDict.Count == 0;
        }

        private bool RemoveLegacyPayloadComponent(GH_Document doc)
        {
            var components = doc.Objects
                .Where(o => o is DocumentPayloadParam)
                .ToList();

            if (components.Count > 0)
            {
                doc.RemoveObjects(components, false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// This method removes the payload attached to the given Grasshopper document from the cache. 
        /// </summary>
        public bool RemoveFromCache(GH_Document doc)
        {
            return GhDocGuidToPayloadMap.TryRemove(doc.DocumentID, out var _);
        }

        /// <summary>
        /// removes the cache and also the docuent cache
        /// </summary>
        public bool RemoveFromDocumentAndCache(GH_Document doc)
        {
            RemoveFromCache(doc);

            // remove from document, if it was previously saved as a DocumentPayloadParam
            var legacy = RemoveLegacyPayloadComponent(doc);

            // remove from document value table, if it was save as SDDocument
            var sddoc = DocumentPayloadGoo.Remove(doc.ValueTable);

            // If an element was removed, return true
            return legacy || sddoc;
        }


        /// <summary>
        /// This method checks whether the given Grasshopper document contains an attached payload. 
        /// </summary>
        public bool HasDocumentPayload(GH_Document doc)
        {
            //check for legacy
            if (doc.ValueTable.EntryNames().Any(name => name.StartsWith("ElviDex.")))
                return true;

            if (doc.Objects.FirstOrDefault(o => o is DocumentPayloadParam) != null)
                return true;

            return false;
        }

        public bool IsDocumentPayloadObject(IGH_DocumentObject obj)
        {
            //legacy
            if (obj is DocumentPayloadParam)
                return true;

            return false;
        }
        #endregion Methods
    }

}
