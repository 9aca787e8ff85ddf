/*
 * Wraps a parameter reference as goo. Casting first turns an export reference goo into a parameter
 * reference marked as an export reference, then tries the base cast, and finally treats a
 * Grasshopper string as the parameter name.
 */
using System;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using DalraDor.Goos.AppBuilder;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  /// <summary>
  /// Goo class for <see cref="AppBuilderParameterRef"/>.
  /// </summary>
  [Obsolete]
  public class AppBuilderParameterRefGoo : AppBuilderBaseGoo<AppBuilderParameterRef, AppBuilderParameterRefGoo>
  {
    public override IGH_Goo Duplicate()
    {
      var prefGoo = base.Duplicate() as AppBuilderParameterRefGoo;
      // The export flag is set from the source after the JSON-based base duplicate, so the copy
      // keeps this value whatever the JSON round trip produced.
      prefGoo.Value.IsExportReference = Value.IsExportReference;
      return prefGoo;
    }

    public override bool CastFrom(object source)
    {
      // cast AppBuilderExportRefGoo
      if (source is AppBuilderExportRefGoo)
      {
        var exportRef = (source as AppBuilderExportRefGoo).Value;
        // Name and session come straight from the export reference, Overrides goes through Clone
        // with null kept as null, and IsExportReference records where the reference came from.
        Value = new AppBuilderParameterRef()
        {
          Name = exportRef.Name,
          SessionId = exportRef.SessionId,
          Overrides = exportRef.Overrides != null ? exportRef.Overrides.Clone() : null,
          IsExportReference = true
        };

        return true;
      }

      if (base.CastFrom(source))
        return true;

      if (source is Grasshopper.Kernel.Types.GH_String)
      {
        string paramId = (source as Grasshopper.Kernel.Types.GH_String).Value;
        // A string yields a reference with only its name set and the export flag left at its
        // default.
        Value = new AppBuilderParameterRef()
        {
          Name = paramId
        };
      }

      return Value != null;
    }
  }
}
