/*
 * Wraps an export reference as goo, accepting whatever the base cast accepts and otherwise a
 * Grasshopper string, which becomes the reference's name.
 */
using System;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  /// <summary>
  /// Goo class for export references.
  /// </summary>
  [Obsolete]
  public class AppBuilderExportRefGoo : AppBuilderBaseGoo<AppBuilderExportRef, AppBuilderExportRefGoo>
  {
    public override bool CastFrom(object source)
    {
      if (base.CastFrom(source))
        return true;

      if (source is GH_String)
      {
        string name = (source as GH_String).Value;
        Value = new AppBuilderExportRef()
        {
          Name = name
        };
      }

      // A source of neither kind leaves Value as it was, so this reports whether a value is held
      // rather than whether this call converted anything.
      return Value != null;
    }
  }
}
