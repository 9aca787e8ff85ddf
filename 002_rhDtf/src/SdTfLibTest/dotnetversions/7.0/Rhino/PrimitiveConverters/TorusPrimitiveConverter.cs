/*
 * Serializes a Rhino Torus as its plane plus a major and a minor radius, and rebuilds it from JSON
 * after checking all three keys and their value types. Invalid input makes FromJson return null
 * rather than throw.
 */
using Rhino.Geometry;

using ElviDex.Newtonsoft.Json.Linq;

using System.Collections.Generic;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
  public class TorusPrimitiveConverter : RhPrimitiveConverter<Torus>
  {
    public override JToken ToJson(object rhinoObject) {

      var torus = (Torus)rhinoObject;

      var json_obj = new {

        plane = WritePlane(torus.Plane),

        majorRadius = torus.MajorRadius,

        minorRadius = torus.MinorRadius

      };

      return JObject.FromObject(json_obj);
    }

    /// <summary>
    /// These key names must match the anonymous object's property names in ToJson, because
    /// JObject.FromObject turns those property names into the JSON keys that FromJson reads back.
    /// </summary>
    private static string[] Properties =
    {
      "plane",
      "majorRadius",
      "minorRadius"
    };

    private bool Validate(JToken token) {

      if (!ValidateHasProperties(token, Properties))
        return false;

      var jobj = (JObject)token;

      var token_major = jobj["majorRadius"];
      // Each radius must be a JSON number; integer tokens are accepted and converted to double
      // when read.
      if (token_major.Type != JTokenType.Integer && token_major.Type != JTokenType.Float)
        return false;

      var token_minor = jobj["minorRadius"];
      if (token_minor.Type != JTokenType.Integer && token_minor.Type != JTokenType.Float)
        return false;

      // The plane is checked last, only after both radii have passed.
      return ValidatePlane(jobj["plane"]);
    }

    public override object FromJson(JToken data_token) {
      if (!Validate(data_token))
        return null;

      var plane = ReadPlane(data_token["plane"]);
      // Neither radius is range-checked or compared here; both values reach the Torus constructor
      // exactly as read.
      double major = data_token.Value<double>("majorRadius");
      double minor = data_token.Value<double>("minorRadius");

      return new Torus(plane, major, minor);
    }

    public override IEnumerable<string> SupportedTypeHintNames {
      get {
        return new List<string>() { "geometry.torus" };
      }
    }
  }
}
