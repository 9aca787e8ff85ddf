/*
 * Wraps an instance definition as goo and, after a successful base cast, filters its
 * transformations down to the usable ones.
 */
using System.Collections.Generic;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Rhino.Geometry;
using DalraDor.Models.AppBuilder;

namespace DalraDor.Goos.AppBuilder
{
  /// <summary>
  /// Goo class for <see cref="AppBuilderInstanceDefinition"/>.
  /// </summary>
  public class AppBuilderInstanceDefinitionGoo : AppBuilderBaseGoo<AppBuilderInstanceDefinition, AppBuilderInstanceDefinitionGoo>
  {
    public override bool CastFrom(object source)
    {
      if (base.CastFrom(source))
      {
        // Verify transformation objects, must have 16 entries each
        if(Value.Transformations != null && Value.Transformations.Length > 0)
        {
          var xform = new List<float[]>();
          foreach (var tr in Value.Transformations)
          {
            if(tr != null && tr.Length == 16)
              xform.Add(tr);
          }
          // Only non-null entries of exactly 16 values survive; for example, entries of lengths
          // 16, 12 and 16 leave an array of two, while a null or empty array is left untouched.
          Value.Transformations = xform.ToArray();
        }
      }

      return Value != null;
    }
  }
}
