using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace ElviDex.Public.Rhino.Baking
{
  /// <summary>
  /// Implementation of the IBakeRepository class. Holds the concept
  /// of a Repository, in which Rhino objects are stored in a 
  /// Last-In-First-Out stack, as long as the type of the Rhino objects
  /// is supported (the check is done using RhCommonObjectBaking.IsTypeSupported()).
  /// A single parameter determines where objects are baked to: the Rhino document.
  /// </summary>
  public class BakeRepositorySingleton: IBakeRepository
  {
    private Stack<Tuple<object, ObjectAttributes>> ObjectStack;

    private IRhCommonObjectBaking RhCommonObjectBaking { get; set; }

    public BakeRepositorySingleton(IRhCommonObjectBaking rhCommonObjectBaking)
    {
      RhCommonObjectBaking = rhCommonObjectBaking;

      ObjectStack = new Stack<Tuple<object, ObjectAttributes>>();
    }

    /// <summary>
    /// Number of objects currently in the repository, i.e. in the LIFO stack.
    /// </summary>
    public int Count => ObjectStack.Count;

    #region Public
    /// <summary>
    /// Take all objects in the repository and bake them to the given Rhino document.
    /// The objects in the repository are removed by this operation.
    /// </summary>
    /// <param name="doc">The Rhino document to which objects are baked.</param>
    /// <returns>List of Guids of the objects created in the Rhino document.</returns>
    public List<Guid> Bake(RhinoDoc doc)
    {
      List<Guid> bakedObjectGuids = new List<Guid>(ObjectStack.Count);

      while (ObjectStack.Count > 0)
      {
        Tuple<object, ObjectAttributes> objectTuple = ObjectStack.Pop();
        Guid newRhinoObjectId = RhCommonObjectBaking.AddObjectToDocument(objectTuple.Item1, objectTuple.Item2, doc);
        if (newRhinoObjectId != Guid.Empty)
        {
          bakedObjectGuids.Add(newRhinoObjectId);
        }
      }

      return bakedObjectGuids;
    }

    /// <summary>
    /// Push an object into the repository. This will end up as a new object in the
    /// Rhino document, that the repository is associated to, unless it is removed
    /// prior to baking.
    /// </summary>
    /// <param name="o">The object that is to be stored in the repository</param>
    /// <param name="attributes">Attributes relevant for baking the object into a Rhino document.</param>
    /// <returns>If the object is of a supported type, it is pushed into the repository and true is returned. 
    /// If the type is not supported, the object is not pushed and false is returned.</returns>
    public bool Push(object o, ObjectAttributes attributes)
    {
      if (!this.IsTypeSupported(o.GetType()))
        return false;

      Tuple<object, ObjectAttributes> tuple = new Tuple<object, ObjectAttributes>(o, attributes);
      this.ObjectStack.Push(tuple);

      return true;
    }

    /// <summary>
    /// Check whether a particular type is supported for being pushed into the repository.
    /// </summary>
    /// <param name="type">The type for which to check if it can be added to the repository.</param>
    /// <returns>If the type is supported, true is returned. Otherwise, false is returned.</returns>
    public bool IsTypeSupported(Type type)
    {
      return this.RhCommonObjectBaking.IsTypeSupported(type);
    }

    /// <summary>
    /// Command name of the command that is to be run for baking, visible in the Rhino command line after baking
    /// </summary>
    public string BakeCommandName { get; set; }
    #endregion
  }
}
