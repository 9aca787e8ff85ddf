/*
 * Holds one document's editor components in two dictionaries keyed by instance GUID, one for the
 * input component type and one for output components. Registration sorts a component into the
 * matching dictionary by its runtime type, and removal tries both, so a caller needs only the
 * GUID. The getters return new lists built from the dictionary values, so changing a returned list
 * does not change the registry.
 */
using DalraDor.Editor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalraDor.Editor
{
    public class SdEditorComponentRegistryPerDocument
    {
        private Dictionary<Guid, OBSOLETE_20230102_ElviDexInputComponent> InputComponents
        { get; set; }

        private Dictionary<Guid, ElviDexOutputComponent> OutputComponents
        { get; set; }

        public SdEditorComponentRegistryPerDocument()
        {
            InputComponents = new Dictionary<Guid, OBSOLETE_20230102_ElviDexInputComponent>();
            OutputComponents = new Dictionary<Guid, ElviDexOutputComponent>();
        }

        /// <returns><c>true</c> if the component got added, <c>false</c> if it has been added before.</returns>
        public bool RegisterComponent(SdEditorComponentBase component)
        {
            // Any other SdEditorComponentBase subtype falls through to the final false and is
            // never stored, so false also means the type is not tracked, not only that it was
            // already added.
            if (component is OBSOLETE_20230102_ElviDexInputComponent)
            {
                if (!InputComponents.ContainsKey(component.InstanceGuid))
                {
                    InputComponents.Add(component.InstanceGuid, component as OBSOLETE_20230102_ElviDexInputComponent);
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

        /// <returns><c>true</c> if a reference has been removed, <c>false</c> if no reference matching the given id has been registered.</returns>
        public bool UnregisterComponent(Guid guid)
        {
            // Both removals always run, with no short-circuit, so an id found in either dictionary
            // is removed and reported as true.
            var resultInput = InputComponents.Remove(guid);
            var resultOutput = OutputComponents.Remove(guid);
            return resultInput || resultOutput;
        }

        [Obsolete]
        public List<OBSOLETE_20230102_ElviDexInputComponent> GetInputComponents()
        {
            return InputComponents.Values.ToList();
        }
        public List<ElviDexOutputComponent> GetOutputComponents()
        {
            return OutputComponents.Values.ToList();
        }
    }
}
