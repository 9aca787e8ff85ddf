/*
 * Plain mutable node that links a Rhino object to the node of its enclosing parent.
 */
using Rhino.DocObjects;
using ElviDex.Common.Rhino.Attributes;

namespace ElviDex.Public.Grasshopper.Import;

internal class RhObjectParentHierarchy : IRhObjectParentHierarchy
{
  public RhinoObject Object { get; set; }
  public IRhObjectParentHierarchy Parent { get; set; }
}
