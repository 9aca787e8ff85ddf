using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ElviDex.Public.Grasshopper.Menu
{
  /// <summary>
  /// Builds a parameter's context menu: a documentation link and items that place and wire the components
  /// related to the parameter (sources of an input, targets of an output).
  /// </summary>
  public interface IGhParamContextMenuBuilder
  {
    IContextMenuComponentInfo CreateComponentInfo(
      Type componentType,
      ComponentConnectionKind kind,
      bool searchForExisting = false,
      bool bypassCompatibilityCheck = true,
      bool showInToolbar = true,
      bool allowToBraching = false);

    void BuildMenu(
      IGH_Param param,
      ToolStripDropDown menu,
      Type tDataType,
      IEnumerable<IContextMenuComponentInfo> explicitComponents,
      string documentationPath = null,
      string docMenuItemName = null,
      string baseDocUrl = null,
      Func<IGH_Component, IGH_Param, bool> customCompatibilityCheck = null,
      Func<IGH_Component, IGH_Param, GH_ParameterSide, IGH_Param> customParamResolver = null);
  }

  /// <summary>
  /// A component offered in a parameter's context menu.
  /// </summary>
  public interface IContextMenuComponentInfo
  {
    Type ComponentType { get; }

    bool SearchForExisting { get; }

    ComponentConnectionKind Kind { get; }

    bool BypassCompatibilityCheck { get; }
  }

  /// <summary>
  /// Whether a component of the context menu feeds the parameter (source) or takes its data (target).
  /// </summary>
  public enum ComponentConnectionKind
  {
    Source,
    Target,
    Input = Source,
    SourceToTarget = Target
  }
}
