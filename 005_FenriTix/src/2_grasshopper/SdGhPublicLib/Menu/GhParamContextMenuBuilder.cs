/*
 * Fills a Grasshopper parameter's context menu with items that create companion components and
 * wire them up. BuildMenu first appends an optional documentation link and splits the explicit
 * component infos into sources and targets. It then branches on parameter kind: inputs get "Set
 * ..." items for source components, and outputs get "Add to ..." items for target components. Each
 * branch adds the components that the discovery service finds for the data type. It drops
 * candidates with no type, and candidates that fail the compatibility check unless they bypass it.
 * Each remaining candidate is registered through AppendSourceComponentMenuItem, which groups the
 * items under a helpers label and calls the wiring service on click.
 */
using Grasshopper.Kernel;
using ElviDex.Public.Grasshopper.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ElviDex.Public.Grasshopper.Menu
{
  /// <summary>
  /// Singleton implementation of <see cref="IGhParamContextMenuBuilder"/>.
  /// Automatically adds menu items based on the type of the parameter.
  /// </summary>
  public class GhParamContextMenuBuilderSingleton : IGhParamContextMenuBuilder
  {
    public GhParamContextMenuBuilderSingleton(
      IGhComponentDiscovery ghComponentDiscovery,
      IGhComponentWiring ghComponentWiring,
      IGhParamCompatibilityChecker ghParamCompatibilityChecker)
    {
      GhComponentDiscovery = ghComponentDiscovery;
      GhComponentWiring = ghComponentWiring;
      GhParamCompatibilityChecker = ghParamCompatibilityChecker;
    }

    /// <summary>
    /// Used to discover components
    /// </summary>
    IGhComponentDiscovery GhComponentDiscovery { get; set; }

    /// <summary>
    /// Used to spawn components and connect them
    /// </summary>
    IGhComponentWiring GhComponentWiring { get; set; }

    /// <summary>
    /// Used to check compatibility of parameters
    /// </summary>
    IGhParamCompatibilityChecker GhParamCompatibilityChecker { get; set; }

    /// <summary>
    /// Defaults to bypassing the compatibility check, unlike the infos built from discovery.
    /// Explicitly requested components therefore appear even when the checker finds no matching
    /// parameter.
    /// </summary>
    public IContextMenuComponentInfo CreateComponentInfo(
      Type componentType,
      ComponentConnectionKind kind,
      bool searchForExisting = false,
      bool bypassCompatibilityCheck = true,
      bool showInToolbar = true,
      bool allowToBraching = false)
    {
      return new SourceTargetComponentInfo(componentType, kind, searchForExisting, bypassCompatibilityCheck);
    }

    public void BuildMenu(
      IGH_Param param,
      ToolStripDropDown menu,
      Type tDataType,
      IEnumerable<IContextMenuComponentInfo> explicitComponents,
      string documentationPath = null,
      string docMenuItemName = null,
      string baseDocUrl = null,
      Func<IGH_Component, IGH_Param, bool> customCompatibilityCheck = null,
      Func<IGH_Component, IGH_Param, GH_ParameterSide, IGH_Param> customParamResolver = null)
    {
      // append optional documentation link first
      docMenuItemName ??= "ElviDex Documentation";
      baseDocUrl ??= "https://help.docs.example/doc/";
      // Null names and base URLs are replaced by the defaults just above. AppendDocumentationLink
      // still adds nothing when documentationPath is null or whitespace.
      menu.AppendDocumentationLink(docMenuItemName, documentationPath, baseDocUrl);

      // A null explicitComponents gives two empty lists. Infos of any other kind land in neither
      // list.
      var namedSources = (
        explicitComponents?.Where(c => c.Kind == ComponentConnectionKind.Source) ?? 
        Enumerable.Empty<IContextMenuComponentInfo>())
        .ToList();
      var namedTargets = (
        explicitComponents?.Where(c => c.Kind == ComponentConnectionKind.Target) ?? 
        Enumerable.Empty<IContextMenuComponentInfo>())
        .ToList();

      // Parameters of any other kind get only the documentation link.
      if (param.Kind == GH_ParamKind.input)
      {
        BuildInputMenu(param, menu, tDataType, namedSources, customCompatibilityCheck, customParamResolver);
      }
      else if (param.Kind == GH_ParamKind.output)
      {
        BuildOutputMenu(param, menu, tDataType, namedTargets, customCompatibilityCheck, customParamResolver);
      }
    }

    /// <summary>
    /// Builds the candidate list with the explicit sources first, followed by every component that
    /// discovery relates to tDataType. Menu items are appended in that order.
    /// </summary>
    void BuildInputMenu(
      IGH_Param param, 
      ToolStripDropDown menu, 
      Type tDataType, 
      IEnumerable<IContextMenuComponentInfo> explicitSources,
      Func<IGH_Component, IGH_Param, bool> customCompatibilityCheck, 
      Func<IGH_Component, IGH_Param, GH_ParameterSide, IGH_Param> customParamResolver = null)
    {
      var sources = new List<IContextMenuComponentInfo>(explicitSources);

      if (tDataType != null)
      {
        // searchBaseTypes is true here, so components related to base types of tDataType also
        // qualify; the output side does not do this.
        var query = GhComponentDiscovery.CreateQuery(tDataType, searchBaseTypes: true);

        var cachedComponents = GhComponentDiscovery.GetRelatedComponents(query);

        foreach (var cachedComponent in cachedComponents)
        {
          // Discovered sources never bypass the check, so each one must pass
          // HasCompatibleParameter below.
          var sourceInfo = new SourceTargetComponentInfo(
            cachedComponent.Value, 
            ComponentConnectionKind.Source,
            searchForExisting: false, 
            bypassCompatibilityCheck: false);

          sources.Add(sourceInfo);
        }
      }


      // Adapts the three-argument resolver to the two-argument form the wiring call takes. The
      // side is fixed to Output because a source component feeds this input from one of its
      // outputs.
      Func<IGH_Component, IGH_Param, IGH_Param> customParamResolverWithSide = customParamResolver != null
        ? (comp, p) => customParamResolver(comp, p, GH_ParameterSide.Output)
        : null;

      foreach (var source in sources)
      {
        // Skips null infos and infos that carry no component type.
        if (source?.ComponentType is null)
          continue;
        
        if (!(source.BypassCompatibilityCheck
            || GhParamCompatibilityChecker.HasCompatibleParameter(
              source.ComponentType,
              param,
              param.Kind,
              customCompatibilityCheck)))
          continue;
        
        // String comparison, i.e., whether it starts with "Set"
        var componentDisplayName = GhComponentDiscovery.GetComponentDisplayName(source.ComponentType);
        // Example: a display name "Set Mesh" is kept as is, while "Mesh" becomes "Set Mesh". The
        // test ignores case.
        var containsSet = componentDisplayName.StartsWith("Set", StringComparison.OrdinalIgnoreCase);
        var menuItemName = containsSet ? componentDisplayName : "Set " + componentDisplayName;

        var info = source;
        var menuItem = menu.AppendSourceComponentMenuItem(
          menuItemName,
          param,
          GhComponentWiring,
          info.ComponentType,
          searchForExisting: false,
          bypassCompatibilityCheck: info.BypassCompatibilityCheck,
          customParamResolverWithSide);

        menuItem.ToolTipText = "Automatically creates a " + componentDisplayName + " component and connects it.";
      }
    }

    /// <summary>
    /// Discovery here is narrower than on the input side. It covers exact tDataType only, without
    /// base types, and keeps only components whose type name equals the data type name plus
    /// "Component". For a data type named Mesh, only a class named MeshComponent qualifies.
    /// </summary>
    void BuildOutputMenu(
      IGH_Param param,
      ToolStripDropDown menu,
      Type tDataType,
      IEnumerable<IContextMenuComponentInfo> explicitTargets,
      Func<IGH_Component, IGH_Param, bool> customCompatibilityCheck, 
      Func<IGH_Component, IGH_Param, GH_ParameterSide, IGH_Param> customParamResolver = null)
    {
      var targets = new List<IContextMenuComponentInfo>(explicitTargets);

      // Naming convention: tDataType.Name + "Component"
      if (tDataType != null)
      {
        var namingPattern = tDataType.Name + "Component";

        var query = GhComponentDiscovery.CreateQuery(tDataType, searchBaseTypes: false);
        var cachedComponents = GhComponentDiscovery.GetRelatedComponents(query);

        foreach (var cachedComponent in cachedComponents)
        {
          if (cachedComponent.Value.Name != namingPattern)
            continue;

          // avoid duplicates
          var alreadyListed = explicitTargets.Any(t => t.ComponentType == cachedComponent.Value);
          // Only explicitTargets is compared, so when a type appears both ways the explicit entry
          // and its flags are kept.
          if (alreadyListed)
            continue;

          var targetInfo = new SourceTargetComponentInfo(
            cachedComponent.Value,
            ComponentConnectionKind.Target,
            searchForExisting: false,
            bypassCompatibilityCheck: false);

          targets.Add(targetInfo);
        }
      }
      
      // The side is fixed to Input because a target component receives this output on one of its
      // inputs.
      Func<IGH_Component, IGH_Param, IGH_Param> customParamResolverWithSide = customParamResolver != null
          ? (comp, p) => customParamResolver(comp, p, GH_ParameterSide.Input)
          : null;

      foreach (var target in targets)
      {
        if (target?.ComponentType is null)
        {
          continue;
        }

        if (!(target.BypassCompatibilityCheck
            || GhParamCompatibilityChecker.HasCompatibleParameter(
              target.ComponentType,
              param,
              param.Kind,
              customCompatibilityCheck)))
        {
          continue;
        }

        var componentDisplayName = GhComponentDiscovery.GetComponentDisplayName(target.ComponentType);
        var info = target;
        // Unlike the input side, this passes the info's own SearchForExisting flag on to the
        // wiring call.
        var menuItem = menu.AppendSourceComponentMenuItem(
          "Add to " + componentDisplayName,
          param,
          GhComponentWiring,
          info.ComponentType,
          info.SearchForExisting,
          bypassCompatibilityCheck: info.BypassCompatibilityCheck,
          customParamResolverWithSide);

        menuItem.ToolTipText = "Automatically connects to a " + componentDisplayName + " component.";
      }
    }
  }
}
