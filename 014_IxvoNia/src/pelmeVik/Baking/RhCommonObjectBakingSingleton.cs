/*
 * Bakes RhinoCommon geometry and annotation objects into a Rhino document by looking up an
 * add-to-document delegate keyed by the object's runtime type. AddObjectToDocument and
 * IsTypeSupported share that lookup, so every type reported as supported has a delegate to bake
 * it. It can also delete all block definitions of a document.
 */
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.Rhino.Baking
{
  /// <summary>
  /// Implementation of IRhCommonObjectBaking that can bake RhinoCommon objects
  /// into a Rhino document.
  /// </summary>
  public class RhCommonObjectBakingSingleton: IRhCommonObjectBaking
  {
    /// <summary>
    /// Each delegate casts the object to its key type and returns the Guid produced by the
    /// document's object table. Value-type keys such as Point3d or Line match only themselves,
    /// while the GeometryBase entry serves geometry classes without their own entry.
    /// </summary>
    private Dictionary<Type, Func<object, ObjectAttributes, RhinoDoc, Guid>> MapTypeToBaker;

    public RhCommonObjectBakingSingleton()
    {
      MapTypeToBaker = new Dictionary<Type, Func<object, ObjectAttributes, RhinoDoc, Guid>>
      {
        { typeof(GeometryBase), (obj, att, doc) => doc.Objects.Add((GeometryBase)obj, att) },
        { typeof(Arc), (obj, att, doc) => doc.Objects.AddArc((Arc)obj, att)  },
        { typeof(Box), (obj, att, doc) => doc.Objects.AddBox((Box)obj, att)},
        { typeof(Circle), (obj, att, doc) => doc.Objects.AddCircle((Circle)obj, att)},
        { typeof(Ellipse), (obj, att, doc) => doc.Objects.AddEllipse((Ellipse)obj, att)},
        { typeof(Line), (obj, att, doc) => doc.Objects.AddLine((Line)obj, att) },
        { typeof(Point3d), (obj, att, doc) => doc.Objects.AddPoint((Point3d)obj, att) },
        { typeof(Polyline), (obj, att, doc) => doc.Objects.AddPolyline((Polyline)obj, att)},
        { typeof(Rectangle3d), (obj, att, doc) => doc.Objects.AddRectangle((Rectangle3d)obj, att)},
        { typeof(Sphere), (obj, att, doc) => doc.Objects.AddSphere((Sphere)obj, att)},
        { typeof(TextEntity), (obj, att, doc) => doc.Objects.AddText((TextEntity)obj, att)},
        { typeof(Hatch), (obj, att, doc) => doc.Objects.AddHatch((Hatch)obj, att) },
        { typeof(LinearDimension), (obj, att, doc) => doc.Objects.AddLinearDimension((LinearDimension)obj, att) },
        { typeof(AngularDimension), (obj, att, doc) => doc.Objects.AddAngularDimension((AngularDimension)obj, att) },
        { typeof(RadialDimension), (obj, att, doc) => doc.Objects.AddRadialDimension((RadialDimension)obj, att) },
        { typeof(TextDot), (obj, att, doc) => doc.Objects.AddTextDot((TextDot)obj, att) },
      };
    }

    public Guid AddObjectToDocument(object obj, ObjectAttributes att, RhinoDoc doc)
    {
      // When no delegate is found, the method returns Guid.Empty instead of throwing. The
      // repository's Bake leaves empty Guids out of its result list.
      Func<object, ObjectAttributes, RhinoDoc, Guid> func = GetBaker(obj.GetType());

      if (func != null)
        return func(obj, att, doc);
      else
        return Guid.Empty;
    }

    private Func<object, ObjectAttributes, RhinoDoc, Guid> GetBaker(Type type)
    {
      Func<object, ObjectAttributes, RhinoDoc, Guid> func = this.MapTypeToBaker.ContainsKey(type) ? this.MapTypeToBaker[type] : null;
      if (func != null)
        return func;

      // An exact key wins first. Otherwise the first key that the type is assignable to is used.
      // For example, a Brep has no entry of its own and is baked through the GeometryBase delegate
      // with Objects.Add.
      Type otherType = this.MapTypeToBaker.Keys.FirstOrDefault(t => t.IsAssignableFrom(type));
      if (otherType != null)
        return this.MapTypeToBaker[otherType];

      return null;
    }

    public bool IsTypeSupported(Type type)
    {
      return GetBaker(type) != null;
    }

    public bool RemoveAllBlockInstanceDefinitions(RhinoDoc doc)
    {
      bool success = true;

      // The definitions are copied into a list first, so the deletes act on a fixed list.
      // Definitions already marked deleted are skipped. A failed Delete makes the result false,
      // but the loop still tries the remaining definitions.
      foreach (InstanceDefinition idef in doc.InstanceDefinitions.ToList())
      {
        if (!idef.IsDeleted)
          if (!doc.InstanceDefinitions.Delete(idef.Index, true, true))
            success = false;
      }

      return success;
    }
  }
}
