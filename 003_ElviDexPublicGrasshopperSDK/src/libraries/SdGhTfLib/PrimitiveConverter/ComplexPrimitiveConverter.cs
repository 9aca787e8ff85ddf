/*
 * Serializes Grasshopper complex numbers for the geometry.complex type hint as a two-element JSON
 * array, real part first, and rebuilds them from such arrays.
 */
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.PrimitiveConverter;
using System.Collections.Generic;

namespace ElviDex.Public.Grasshopper.SdDtf.PrimitiveConverter
{
  public class ComplexPrimitiveConverter : PrimitiveConverter<global::Grasshopper.Kernel.Types.Complex>
  {
    public override JToken ToJson( object rhinoObject )
    {
      var complex = ( global::Grasshopper.Kernel.Types.Complex ) rhinoObject;
      return new JArray {
        complex.Real,
        complex.Imaginary
      };
    }

    private bool Validate( JToken token )
    {
      if( token.Type != JTokenType.Array )
        return false;
      JArray jArray = ( JArray ) token;

      return ValidatePoint( jArray, 2 );
    }

    /// <inheritdoc/>
    public override object FromJson( JToken data_token )
    {
      // Returns null for a token that is not an array or that ValidatePoint rejects for two
      // components, so callers get null instead of an exception.
      if( !Validate( data_token ) )
        return null;

      var dataArray = data_token.ToObject<List<double>>();
      return new global::Grasshopper.Kernel.Types.Complex( dataArray[0], dataArray[1] );
    }

    /// <inheritdoc/>
    public override IEnumerable<string> SupportedTypeHintNames => new List<string>() { "geometry.complex" };

    /// <inheritdoc/>
    public override int Priority => 1;
  }
}
