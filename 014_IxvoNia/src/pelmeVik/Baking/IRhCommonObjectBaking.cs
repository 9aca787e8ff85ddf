using Rhino;
using Rhino.DocObjects;
using System;

namespace ElviDex.Public.Rhino.Baking
{
  /// <summary>
  /// Adds RhinoCommon objects to a Rhino document.
  /// </summary>
  public interface IRhCommonObjectBaking
  {
    Guid AddObjectToDocument(object obj, ObjectAttributes att, RhinoDoc doc);
    bool IsTypeSupported(Type type);
    bool RemoveAllBlockInstanceDefinitions(RhinoDoc doc);
  }
}
