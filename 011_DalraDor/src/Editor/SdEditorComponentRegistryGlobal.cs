/*
 * Keeps editor components grouped per Grasshopper document: each document id maps to its own
 * per-document registry, which is created on the first registration and dropped whole by
 * UnregisterDocument. Lookups for an unknown document return false or null rather than creating an
 * entry.
 */
using DalraDor.Editor;
using System;
using System.Collections.Generic;

namespace DalraDor.Editor
{
    public class SdEditorComponentRegistryGlobal
    {
        private Dictionary<Guid, SdEditorComponentRegistryPerDocument> Registry = new Dictionary<Guid, SdEditorComponentRegistryPerDocument>();

        public bool RegisterComponent(Guid docId, SdEditorComponentBase component)
        {
            // The document's registry is created on first use, so callers never register a
            // document separately before adding components to it.
            if (!Registry.ContainsKey(docId))
            {
                Registry.Add(docId, new SdEditorComponentRegistryPerDocument());
            }

            return Registry[docId].RegisterComponent(component);
        }

        public bool UnregisterComponent(Guid docId, Guid component)
        {
            if (Registry.ContainsKey(docId))
                return Registry[docId].UnregisterComponent(component);
            else
                return false;
        }

        public bool UnregisterDocument(Guid docId)
        {
            return Registry.Remove(docId);
        }

        [Obsolete]
        public List<OBSOLETE_20230102_ElviDexInputComponent> GetInputComponents(Guid docId)
        {
            if (Registry.ContainsKey(docId))
                return Registry[docId].GetInputComponents();
            else
                return null;
        }

        /// <summary>
        /// Returns null, not an empty list, when the document id was never registered or has been
        /// removed, so callers must check for null.
        /// </summary>
        public List<ElviDexOutputComponent> GetOutputComponents(Guid docId)
        {
            if (Registry.ContainsKey(docId))
                return Registry[docId].GetOutputComponents();
            else
                return null;
        }
    }
}
