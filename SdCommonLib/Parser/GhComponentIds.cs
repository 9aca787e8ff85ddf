namespace ElviDex.Common.Parser
{
    /// <summary>
    /// Ids of Grasshopper's script components and of the plug-ins that bring them. Their values are not in the
    /// project's files, so each stays <see cref="Guid.Empty"/> and no component is taken for a script component.
    /// </summary>
    public static class GhComponentIds
    {
        public static readonly Guid GRASSHOPPER_LEGACY_CSHARP_SCRIPT_COMPONENT_ID = Guid.Empty;
        public static readonly Guid GRASSHOPPER_LEGACY_CSHARP_SCRIPT_COMPONENT_ID_OBSOLETE = Guid.Empty;
        public static readonly Guid GRASSHOPPER_LEGACY_CSHARP_SCRIPT_COMPONENT_ID_OBSOLETE2 = Guid.Empty;
        public static readonly Guid GRASSHOPPER_LEGACY_VB_SCRIPT_COMPONENT_ID = Guid.Empty;
        public static readonly Guid GRASSHOPPER_LEGACY_VB_SCRIPT_COMPONENT_ID_OBSOLETE = Guid.Empty;
        public static readonly Guid GRASSHOPPER_LEGACY_VB_SCRIPT_COMPONENT_ID_OBSOLETE2 = Guid.Empty;
        public static readonly Guid GRASSHOPPER_LEGACY_PYTHON_SCRIPT_COMPONENT_ID = Guid.Empty;
        public static readonly Guid PYTHONINTERPRETER_LEGACY_PLUGIN_ID = Guid.Empty;

        public static readonly Guid RHINOCODE_PLUGIN_ID = Guid.Empty;
        public static readonly Guid RHINOCODE_CSHARP_SCRIPT_COMPONENT_ID = Guid.Empty;
        public static readonly Guid RHINOCODE_PYTHON2_SCRIPT_COMPONENT_ID = Guid.Empty;
        public static readonly Guid RHINOCODE_PYTHON3_SCRIPT_COMPONENT_ID = Guid.Empty;
        public static readonly Guid RHINOCODE_GENERIC_SCRIPT_COMPONENT_ID = Guid.Empty;

        private static readonly Guid[] LegacyScriptComponentIds =
        {
            GRASSHOPPER_LEGACY_CSHARP_SCRIPT_COMPONENT_ID, GRASSHOPPER_LEGACY_CSHARP_SCRIPT_COMPONENT_ID_OBSOLETE,
            GRASSHOPPER_LEGACY_CSHARP_SCRIPT_COMPONENT_ID_OBSOLETE2, GRASSHOPPER_LEGACY_VB_SCRIPT_COMPONENT_ID,
            GRASSHOPPER_LEGACY_VB_SCRIPT_COMPONENT_ID_OBSOLETE, GRASSHOPPER_LEGACY_VB_SCRIPT_COMPONENT_ID_OBSOLETE2,
            GRASSHOPPER_LEGACY_PYTHON_SCRIPT_COMPONENT_ID,
        };

        private static readonly Guid[] RhinoCodeScriptComponentIds =
        {
            RHINOCODE_CSHARP_SCRIPT_COMPONENT_ID, RHINOCODE_PYTHON2_SCRIPT_COMPONENT_ID,
            RHINOCODE_PYTHON3_SCRIPT_COMPONENT_ID, RHINOCODE_GENERIC_SCRIPT_COMPONENT_ID,
        };

        /// <summary>A script component of Rhino 8's RhinoCode (false while the ids are unknown).</summary>
        public static bool IsRhinoCodeScriptComponent(Guid componentId)
        {
            return componentId != Guid.Empty && RhinoCodeScriptComponentIds.Contains(componentId);
        }

        /// <summary>One of Grasshopper's older C#, VB or Python script components (false while the ids are unknown).</summary>
        public static bool IsLegacyScriptComponent(Guid componentId)
        {
            return componentId != Guid.Empty && LegacyScriptComponentIds.Contains(componentId);
        }
    }
}
