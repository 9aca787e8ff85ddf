/*
 * Supplies the fixed set of Grasshopper components treated as disallowed. Each entry is described
 * by a component id, a display name, a second Guid and, in some entries, a boolean flag. Every
 * entry is built through the injected factory, so the concrete IGhxDisallowedComponent type, and
 * any value used where the flag is omitted, come from that factory. The list is rebuilt on every
 * read of DisallowedNativeComponents, so nothing is cached and each read yields freshly created
 * entry objects in the same fixed order.
 */
using System;
using System.Collections.Generic;
using ElviDex.Common.Parser;

namespace ElviDex.Public.Grasshopper.Checker
{
  /// <summary>
  /// The only state kept is the factory reference, so all entry data lives in the property getter
  /// below.
  /// </summary>
  public class GhxDisallowedNativeComponentsSingleton : IGhxDisallowedNativeComponents
  {
    /// <summary>
    /// Entries are created only through this factory, so the entry type returned depends entirely
    /// on the implementation passed in.
    /// </summary>
    public GhxDisallowedNativeComponentsSingleton(IGhxDisallowedComponentTypedFactory disallowedComponentFactory)
    {
      // No null check is made here. A null factory surfaces as a NullReferenceException on the
      // first read of DisallowedNativeComponents, not at construction.
      DisallowedComponentFactory = disallowedComponentFactory;
    }

    /// <summary>
    /// Used once per entry on every call to the getter.
    /// </summary>
    private IGhxDisallowedComponentTypedFactory DisallowedComponentFactory { get; set; }

    /// <summary>
    /// The property is exposed as IEnumerable, but the object returned is a new List. A caller that
    /// casts the result and changes it affects only its own copy, and the next read starts again
    /// from the full set.
    /// </summary>
    public IEnumerable<IGhxDisallowedComponent> DisallowedNativeComponents
    {
      // Each read calls the factory once per entry and parses the literal ids with Guid.Parse
      // again. The literals are fixed and well-formed, so parsing does not fail, but the work
      // repeats on every read, so a caller checking many components can read the property once and
      // reuse the result.
      get
      {
        // Ids come either from Guid.Parse literals or from GhComponentIds constants. The third
        // argument is Guid.Empty except on the entries that pass
        // PYTHONINTERPRETER_LEGACY_PLUGIN_ID (one) or RHINOCODE_PLUGIN_ID (six). The fourth
        // argument is true on every entry whose id is a GhComponentIds constant, false on the two
        // RHINOCODE_PLUGIN_ID entries with literal ids, and omitted on the rest. Display names
        // repeat, as with the two "C# Script" and two "VB Script" entries that have different ids,
        // so the id is what tells entries apart and a lookup keyed by name would merge them.
        return new List<IGhxDisallowedComponent>
        {
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("5a2b0735-ba98-4b7d-a7d3-c1dfc04475ad"), "Timer"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("401aa475-997a-4139-991d-f980ffdcf908"), "Data recorder"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("65283518-ad00-49d3-87fb-f76823ebb162"), "Data Dam"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("e6dd2904-14bc-455b-8376-948bf2e3a7bc"), "Galapagos"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(ElviDex.Common.Parser.GhComponentIds.GRASSHOPPER_LEGACY_CSHARP_SCRIPT_COMPONENT_ID, "C# Script", Guid.Empty, true),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(ElviDex.Common.Parser.GhComponentIds.GRASSHOPPER_LEGACY_CSHARP_SCRIPT_COMPONENT_ID_OBSOLETE, "C# Script", Guid.Empty, true),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(ElviDex.Common.Parser.GhComponentIds.GRASSHOPPER_LEGACY_CSHARP_SCRIPT_COMPONENT_ID_OBSOLETE2, "DotNET C# Script (LEGACY)", Guid.Empty, true),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(ElviDex.Common.Parser.GhComponentIds.GRASSHOPPER_LEGACY_VB_SCRIPT_COMPONENT_ID, "VB Script", Guid.Empty, true),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(ElviDex.Common.Parser.GhComponentIds.GRASSHOPPER_LEGACY_VB_SCRIPT_COMPONENT_ID_OBSOLETE, "VB Script", Guid.Empty, true),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(ElviDex.Common.Parser.GhComponentIds.GRASSHOPPER_LEGACY_VB_SCRIPT_COMPONENT_ID_OBSOLETE2, "DotNET VB Script (LEGACY)", Guid.Empty, true),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("b8a66384-fc66-4574-a8a9-ad18e610d623"), "Import Coordinates"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("383929c0-6515-4899-8b4b-3bd0d0b32471"), "Import PDB"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("6587fcbf-e3cf-480a-b2f5-641794474194"), "Read File"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("f055c5d7-5d97-4964-90c7-8e9eee9a8a39"), "Import 3DM"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("c2c0c6cf-f362-4047-a159-21a72e7c272a"), "Import Image"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("aa538b89-3df8-436f-9ae4-bc44525984de"), "Import SHP"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("d8033e3f-8387-4ffc-ab99-929218e8c740"), "Data Input"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("dcd23728-8e0e-4241-94b3-7cc3985031dd"), "Data Output"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("f91778ca-2700-42fc-8ee6-74049a2292b5"), "Geometry Cache"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(ElviDex.Common.Parser.GhComponentIds.GRASSHOPPER_LEGACY_PYTHON_SCRIPT_COMPONENT_ID, "Python Script", ElviDex.Common.Parser.GhComponentIds.PYTHONINTERPRETER_LEGACY_PLUGIN_ID, true),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("4ac24770-e38b-4363-be38-551a3b134707"), "Make2D Rhino View"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("0233a5e5-91d3-4cd6-be0f-6d7ce5de3202"), "Query Annotation Styles"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("1fae4c7a-d84a-4f04-8400-179e13193381"), "Content Cache"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("4cb37955-a5a7-4251-8675-aa136cf9b84d"), "Import Content"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("546298c8-bcb4-4fc9-8ba9-e793fce3e8e5"), "Query Directory"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("7e266319-a439-481e-afa5-daa09ab97417"), "Query Model Linetypes"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("ff5d442a-44f2-4631-9295-dbb43efecb7a"), "Query Model Hatch Patterns"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("e8220404-e41f-4845-b733-db281b49e73b"), "Import Hatch Pattern"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("1778f81a-dbab-422c-9d84-98a5f6d260fb"), "Query Model Layers"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("72030d3d-12fc-4f1f-8565-c924781eef67"), "Export Model Block Definition"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("c4e64c79-9e77-410c-96f5-877928c65850"), "Import Model Block Definition"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("960a32ab-3e64-4075-855d-df701ee924e7"), "Query Model Block Definitions"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("3ed98048-ed09-41ef-b378-74c60c8d3e9a"), "Query Model Objects"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("b4804676-05f8-4edd-80ac-7c7227066a6b"), "Query Model Materials"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("dd56e383-3492-4da2-b857-781faf3f6a39"), "Query Pages"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("0fee6d09-eed8-4b01-ae29-de1806683baf"), "Query Viewports"
            , Guid.Empty),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(ElviDex.Common.Parser.GhComponentIds.RHINOCODE_CSHARP_SCRIPT_COMPONENT_ID, "CSharp Script", ElviDex.Common.Parser.GhComponentIds.RHINOCODE_PLUGIN_ID, true),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(ElviDex.Common.Parser.GhComponentIds.RHINOCODE_PYTHON2_SCRIPT_COMPONENT_ID, "IronPython 2 Script", ElviDex.Common.Parser.GhComponentIds.RHINOCODE_PLUGIN_ID, true),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(ElviDex.Common.Parser.GhComponentIds.RHINOCODE_PYTHON3_SCRIPT_COMPONENT_ID, "Python 3 Script", ElviDex.Common.Parser.GhComponentIds.RHINOCODE_PLUGIN_ID, true),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(ElviDex.Common.Parser.GhComponentIds.RHINOCODE_GENERIC_SCRIPT_COMPONENT_ID, "Script", ElviDex.Common.Parser.GhComponentIds.RHINOCODE_PLUGIN_ID, true),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("0b057941-4ed8-4cde-9c90-bacf7ba51cb7"), "Script Source", ElviDex.Common.Parser.GhComponentIds.RHINOCODE_PLUGIN_ID, false),
          DisallowedComponentFactory.CreateGhxDisallowedComponent(Guid.Parse("b256e55c-572b-4b8a-83bf-1cb0015968f0"), "Script Library", ElviDex.Common.Parser.GhComponentIds.RHINOCODE_PLUGIN_ID, false),
        };
      }
    }
  }
}
