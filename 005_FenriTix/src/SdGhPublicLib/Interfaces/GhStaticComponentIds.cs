using System;

namespace ElviDex.Public.Grasshopper
{
    /// <summary>
    /// Class containing the static component ids of the ElviDex Grasshopper (GH) components
    /// making it easier for new components to register the component IDs of the older (e.g. legacy)
    /// ElviDex components.
    /// </summary>
    public static class GhStaticComponentIds
    {
        /// <summary>
        /// IDs of ElviDex Grasshopper (GH) public components
        /// </summary>
        public static Guid ELVIDEX_PUBLIC_PLUGIN_ID = new Guid("{b9116316-c87d-4212-a382-bc40035939bb}");

        /// <summary>
        /// The Guid for the ElviDex Tolerance component.
        /// </summary>
        public static Guid ELVIDEX_TOLERANCE_COMPONENT_ID = new Guid("{b6cd465d-f8f4-4545-be6f-da3a6d9ab9c7}");
    }
}
