using ElviDex.Common.Utilities;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Abstract base class for AppBuilder objects.
  /// </summary>
  public abstract class AppBuilderObject<T> : IAppBuilderObject<T>, IAppBuilderObjectUntyped
  {
    #region Implementation of IAppBuilderObject
    /// <inheritdoc />
    public abstract string AppBuilderTypeName { get; }

    /// <inheritdoc />
    public abstract string AppBuilderTypeNickName { get; }

    /// <inheritdoc />
    public abstract string AppBuilderTypeDescription { get; }
    #endregion Implementation of IAppBuilderObject

    /// <summary>
    /// Attributes which are not mapped to a property.
    /// </summary>
    [JsonExtensionData]
    public Dictionary<string, JToken> ExtraAttributes { get; set; }

    /// <summary>
    /// Convert this object to a JSON object.
    /// </summary>
    /// <returns>The JSON object.</returns>
    public JObject ToJObject()
    {
      JObject json = JObject.Parse( JsonConvert.SerializeObject( this, JsonSerializerSettings ) );
      SdNewtonsoftJsonUtils.RemoveOrReplaceUndefined( json, false );
      return json;
    }

    /// <summary>
    /// Convert this object to a JSON string.
    /// </summary>
    /// <returns>The JSON string.</returns>
    public string ToJsonString()
    {
      return JsonConvert.SerializeObject( this, Formatting.None, JsonSerializerSettings );
    }

    /// <summary>
    /// Convert this object to an indented JSON string.
    /// </summary>
    /// <returns>The indented JSON string.</returns>
    public string ToFormattedJsonString()
    {
      return JsonConvert.SerializeObject( this, Formatting.Indented, JsonSerializerSettings );
    }

    /// <summary>
    /// Create an instance of this object by parsing a JSON string.
    /// </summary>
    /// <param name="json">A JSON string contained desired values.</param>
    /// <param name="message">An error message if parsing fails.</param>
    /// <returns>An instance of this object.</returns>
    public virtual T Create( string json, out string message )
    {
      message = null;
      try
      {
        return JsonConvert.DeserializeObject<T>( json );
      }
      catch ( Exception ex )
      {
        message = ex.Message;
        return default( T );
      }
    }

    /// <summary>
    /// Create a copy of this object.
    /// </summary>
    /// <returns>The copy.</returns>
    public virtual T Clone()
    {
      string message;
      return Create( ToJsonString(), out message );
    }

    private static JsonSerializerSettings JsonSerializerSettings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore };
  }
}
