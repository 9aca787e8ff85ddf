using Rhino;
using Rhino.DocObjects;
using System;
using System.Collections.Generic;

namespace ElviDex.Public.Rhino.Baking
{
  /// <summary>
  /// Objects waiting to be baked into a Rhino document, with their attributes; a command bakes them.
  /// </summary>
  public interface IBakeRepository
  {
    int Count { get; }
    List<Guid> Bake(RhinoDoc doc);
    bool Push(object o, ObjectAttributes attributes);
    bool IsTypeSupported(Type type);

    /// <summary>
    /// Command name of the command that is to be run for baking.
    /// </summary>
    string BakeCommandName { get; set; }
  }
}
