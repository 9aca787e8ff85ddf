using Grasshopper.Kernel;

namespace ElviDex.Public.Grasshopper.Menu;

public class SourceTargetComponentInfo : IContextMenuComponentInfo
{
  public Type ComponentType { get; set; }

  public bool SearchForExisting { get; set; }

  public ComponentConnectionKind Kind { get; set; }

  /// <summary>
  /// Whether or not to skip the compatibility check of component data types
  /// </summary>
  public bool BypassCompatibilityCheck { get; set; }

  public SourceTargetComponentInfo(Type componentType, ComponentConnectionKind kind, bool searchForExisting = false, bool bypassCompatibilityCheck = true)
  {
    ComponentType = componentType;
    Kind = kind;
    SearchForExisting = searchForExisting;
    BypassCompatibilityCheck = bypassCompatibilityCheck;
  }
}
