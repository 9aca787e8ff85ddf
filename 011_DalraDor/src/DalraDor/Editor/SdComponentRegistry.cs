/*
 * Keeps per-document tables of input and output editor components, keyed by each component's
 * instance GUID. The registry maps a document ID to a ledger, creating the ledger on first
 * registration, and each ledger holds one dictionary for input components and one for output
 * components. Registration returns false for a GUID already present and for a component of neither
 * type. Unregistering by GUID tries both dictionaries. Lookups for an unknown document return null
 * rather than an empty list.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalraDor.Editor
{
    /// <summary>
    /// Helper class tracking component instantiations
    /// </summary>
    public class SdEditorComponentLedger
    {
        /// <summary>
        /// Input components
        /// </summary>
        public Dictionary<Guid, ElviDexInputComponent> InputComponents { get; private set; }
        /// <summary>
        /// Output components
        /// </summary>
        public Dictionary<Guid, ElviDexOutputComponent> OutputComponents { get; private set; }

        /// <summary>
        /// Ctor
        /// </summary>
        public SdEditorComponentLedger()
        {
            InputComponents = new Dictionary<Guid, ElviDexInputComponent>();
            OutputComponents = new Dictionary<Guid, ElviDexOutputComponent>();
        }

        /// <summary>
        /// Registers component
        /// </summary>
        /// <param name="component"></param>
        public bool RegisterComponent(SdEditorComponentBase component)
        {
            // The runtime type decides which dictionary receives the component; anything that is
            // neither input nor output falls through to the final false.
            if (component is ElviDexInputComponent)
            {
                // A GUID already present returns false instead of letting Add throw on a duplicate
                // key.
                if (!InputComponents.ContainsKey(component.InstanceGuid))
                {
                    InputComponents.Add(component.InstanceGuid, component as ElviDexInputComponent);
                    return true;
                }
                return false;
            }
            else if (component is ElviDexOutputComponent)
            {
                if (!OutputComponents.ContainsKey(component.InstanceGuid))
                {
                    OutputComponents.Add(component.InstanceGuid, component as ElviDexOutputComponent);
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Unregisters component
        /// </summary>
        /// <param name="guid"></param>
        public bool UnregisterComponent(Guid guid)
        {
            // Both removals always run, with no short-circuit, so the GUID is cleared from
            // whichever dictionary holds it; the result is true if either removal succeeded.
            var removedI = InputComponents.Remove(guid);
            var removedO = OutputComponents.Remove(guid);
            return removedI || removedO;
        }

        /// <summary>
        /// Gets all registred input components
        /// </summary>
        /// <returns></returns>
        public List<ElviDexInputComponent> GetInputs()
        {
            // ToList returns a snapshot, so changes to the returned list do not alter the ledger.
            return InputComponents.Values.ToList();
        }

        /// <summary>
        /// Gets all registred output components
        /// </summary>
        /// <returns></returns>
        public List<ElviDexOutputComponent> GetOutputs()
        {
            return OutputComponents.Values.ToList();
        }
    }

    /// <summary>
    /// Tracks the input and output components per document
    /// </summary>
    public class SdEditorComponentRegistry
    {
        /// <summary>
        /// One ledger per Grasshopper document, keyed by document ID.
        /// </summary>
        private Dictionary<Guid, SdEditorComponentLedger> Registry = new Dictionary<Guid, SdEditorComponentLedger>();

        /// <inheritdoc />
        public bool RegisterComponent(Guid docId, SdEditorComponentBase component)
        {
            // The ledger is created on the first registration for a document, so RegisterComponent
            // never finds a missing key.
            if (!Registry.ContainsKey(docId)) Registry.Add(docId, new SdEditorComponentLedger());
            return Registry[docId].RegisterComponent(component);
        }

        /// <inheritdoc />
        public bool UnregisterComponent(Guid docId, Guid component)
        {
            // An unknown document has nothing to remove, so the result is false.
            if (!Registry.ContainsKey(docId)) return false;
            return Registry[docId].UnregisterComponent(component);
        }

        /// <inheritdoc />
        public bool UnregisterComponents(Guid docId)
        {
            // Drops the document's whole ledger at once; the result is true only if a ledger
            // existed.
            return Registry.Remove(docId);
        }

        /// <inheritdoc />
        public List<ElviDexInputComponent> GetInputs(Guid docId)
        {
            // For an unknown document the result is null, not an empty list, so callers must
            // handle null.
            if (Registry.ContainsKey(docId)) return Registry[docId].GetInputs();
            return null;
        }

        /// <inheritdoc />
        public List<ElviDexOutputComponent> GetOutputs(Guid docId)
        {
            if (Registry.ContainsKey(docId)) return Registry[docId].GetOutputs();
            return null;
        }
    }
}
