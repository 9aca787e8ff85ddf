/*
 * Wraps one Rhino object reached while walking nested block instances, built from an already
 * constructed parent. Instance objects compose their placement onto the parent's transform and
 * append their definition, instance and layer names with a $ separator, while other geometry
 * inherits the parent's values unchanged. Ancestors are kept as linked RhObjectParentHierarchy
 * nodes rather than as ExplodedBlockObject references.
 */
using Rhino.DocObjects;
using Rhino.Geometry;
using ElviDex.Common.Rhino.Attributes;

namespace ElviDex.Public.Grasshopper.Import
{
  internal class ExplodedBlockObject
  {
    public ExplodedBlockObject(RhinoObject rhinoObject, ExplodedBlockObject parent = null)
    {
      RhinoObject = rhinoObject;

      // Copies the parent's object and its own chain into a new node, so Parent leads up through
      // every enclosing instance.
      Parent = parent?.MakeParent();

      if (rhinoObject is InstanceObject instanceObject)
      {
        // The instance transform is applied first and the parent's after it; for example,
        // definition Door placed inside an instance of House yields the name House$Door.
        Transform = parent == null ? instanceObject.InstanceXform : Transform.Multiply(parent.Transform, instanceObject.InstanceXform);
        NestedBlockDefinitionName = parent == null ? instanceObject.InstanceDefinition.Name : parent.NestedBlockDefinitionName + "$" + instanceObject.InstanceDefinition.Name;
        NestedBlockInstanceName = parent == null ? rhinoObject.Name : parent.NestedBlockInstanceName + "$" + rhinoObject.Name;
        NestedLayerName = parent == null ? GetLayer(rhinoObject).Name : parent.NestedLayerName + "$" + GetLayer(rhinoObject).Name;
      }
      else
      {
        Transform = parent == null ? Transform.Identity : parent.Transform;
        NestedBlockDefinitionName = parent?.NestedBlockDefinitionName;
        NestedBlockInstanceName = parent?.NestedBlockInstanceName;
        NestedLayerName = parent?.NestedLayerName;
      }
    }

    /// <summary>
    /// Returns null when the object carries a negative layer index.
    /// </summary>
    private Layer GetLayer(RhinoObject geo)
    {
      var rhinoDoc = geo.Document;
      if (geo.Attributes.LayerIndex < 0)
        return null;
      return rhinoDoc.Layers[geo.Attributes.LayerIndex];
    }

    private IRhObjectParentHierarchy MakeParent()
    {
      return new RhObjectParentHierarchy()
      {
        Object = RhinoObject,
        Parent = Parent
      };
    }

    public IRhObjectParentHierarchy Parent { get; private set; }
    public RhinoObject RhinoObject { get; private set; }
    public Transform Transform { get; private set; }
    public string NestedBlockDefinitionName { get; private set; }
    public string NestedBlockInstanceName { get; private set; }
    public string NestedLayerName { get; private set; }
  }
}
