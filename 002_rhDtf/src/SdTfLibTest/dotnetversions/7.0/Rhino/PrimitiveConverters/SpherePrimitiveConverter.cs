/*
 * Converts a Rhino Sphere to and from a JSON object that holds a "center" point and a numeric
 * "radius", under one type hint name. FromJson validates the token before reading any value, and
 * returns null instead of throwing when the shape is wrong.
 */
using Rhino.Geometry;

using ElviDex.Newtonsoft.Json.Linq;

using System.Collections.Generic;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
  public class SpherePrimitiveConverter : RhPrimitiveConverter<Sphere>
  {
    public override JToken ToJson(object rhinoObject) {

      var sphere = (Sphere)rhinoObject;

      var json_obj = new {

        center = WritePoint(sphere.Center),

        radius = sphere.Radius

      };

      return JObject.FromObject(json_obj);
    }

    /// <summary>
    /// These keys must all be present before Validate casts the token to JObject and looks at the
    /// values.
    /// </summary>
    private static string[] Properties =
    {
      "center",
      "radius"
    };

    private bool Validate(JToken token) {

      if (!ValidateHasProperties(token, Properties))
        return false;

      var jobj = (JObject)token;

      var token_radius = jobj["radius"];
      // Integer and Float tokens both pass, so {"radius": 2} is accepted and read as 2.0, while a
      // string such as "2" is rejected.
      if (token_radius.Type != JTokenType.Integer && token_radius.Type != JTokenType.Float)
        return false;

      return ValidatePoint(jobj["center"], 3);
    }

    public override object FromJson(JToken data_token) {
      if (!Validate(data_token))
        return null;

      var center = ReadPoint(data_token["center"]);
      var radius = data_token.Value<double>("radius");

      return new Sphere(center, radius);
    }

    public override IEnumerable<string> SupportedTypeHintNames {
      get {
        return new List<string>() { "geometry.sphere" };
      }
    }
  }
}
