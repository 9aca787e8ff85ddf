/*
 * Base for converters that map one CLR type T to and from JSON under one or more type hint names.
 * Subclasses supply the names and the conversion and share the shape checks here. The checks nest:
 * a circle uses a plane, a plane uses a matrix, and a matrix uses points. They return false on a
 * wrong token kind instead of throwing.
 */
using ElviDex.Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.SdDtf.PrimitiveConverter
{
  /// <summary>
  /// base class to be used for primitives
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public abstract class PrimitiveConverter<T> : IPrimitiveConverter
  {
    public abstract IEnumerable<string> SupportedTypeHintNames { get; }
    public abstract object FromJson(JToken jToken);
    public abstract JToken ToJson(object obj);
    /// <summary>
    /// When several converters match, the helper sorts them by this value in descending order and
    /// takes the first, so a higher value wins.
    /// </summary>
    public virtual int Priority => 0;


    public virtual bool IsSupportedObject(object obj)
    {
      return obj is T;
    }

    public bool IsSupportedTypeHintName(string typeHintName)
    {
      // Names are compared with ==, which is exact and case-sensitive, so "geometry.Complex" does
      // not match "geometry.complex".
      return SupportedTypeHintNames.Where(n => n == typeHintName).Count() > 0;
    }

    protected bool ValidatePlane(JToken token)
    {
      return ValidateMatrix(token, 3, 3);
    }

    protected bool ValidateCircle(JToken token)
    {
      if (!ValidateHasProperties(token, CircleProperties))
      {
        return false;
      }

      var tokenObj = (JObject)token;
      // This member is present because ValidateHasProperties passed. Both Integer and Float tokens
      // count as numbers, so 2 and 2.0 are both accepted.
      var radiusToken = tokenObj["radius"];
      if (radiusToken.Type != JTokenType.Float && radiusToken.Type != JTokenType.Integer)
        return false;

      return ValidatePlane(tokenObj["plane"]);
    }

    protected bool ValidateMatrix(JToken token, int dimOuter, int dimInner)
    {
      if (token.Type != JTokenType.Array)
        return false;

      var arr = (JArray)token;
      if (arr.Count != dimOuter)
        return false;

      for(int i = 0; i < dimOuter; i++)
      {
        if (!ValidatePoint(arr[i], dimInner))
          return false;
      }

      return true;
    }

    protected bool ValidatePoint(JToken token, int dimension)
    {
      if (token.Type != JTokenType.Array)
        return false;

      var arr = (JArray)token;
      if (arr.Count != dimension)
        return false;

      if (!ValidateArrayNumber(arr))
        return false;

      return true;
    }

    /// <summary>
    /// An empty array passes, so callers that need a length check it first, as ValidatePoint does.
    /// </summary>
    protected bool ValidateArrayNumber(JArray array)
    {
      for (int i = 0; i < array.Count; i++)
      {
        if (array[i].Type != JTokenType.Float && array[i].Type != JTokenType.Integer)
          return false;
      }

      return true;
    }

    protected bool ValidateArrayNumber(JToken token)
    {
      if (token.Type != JTokenType.Array)
        return false;
      var arr = (JArray)token;
      return ValidateArrayNumber(arr);
    }

    protected bool ValidateArrayType(JArray array, JTokenType type)
    {
      for (int i = 0; i < array.Count; i++)
      {
        // Token types are compared exactly, so for Integer a float element such as 1.0 fails.
        if (array[i].Type != type)
          return false;
      }

      return true;
    }

    protected bool ValidateArrayType(JToken token, JTokenType type)
    {
      if (token.Type != JTokenType.Array)
        return false;
      var arr = (JArray)token;
      return ValidateArrayType(arr, type);
    }

    protected bool ValidateHasProperties(JToken token, string[] properties)
    {
      if (token.Type != JTokenType.Object)
        return false;
      var tokenObj = (JObject)token;

      // Fewer members than required names cannot contain them all, so this exits early. Extra
      // members are allowed.
      if (tokenObj.Count < properties.Length)
        return false;

      for (int i =0, count = properties.Length; i < count; i++)
      {
        if (!tokenObj.TryGetValue(properties[i], out JToken value))
          return false;
      }

      return true;
    }

    private static readonly string[] CircleProperties = { "plane", "radius"};

  }
}
