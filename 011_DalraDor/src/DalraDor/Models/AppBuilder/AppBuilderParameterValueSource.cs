using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using System;

namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Abstract class for AppBuilder parameter value sources.
  /// </summary>
  [JsonObject(MemberSerialization.OptIn)]
  public abstract class AppBuilderParameterValueSource<T, Tprops> :
   AppBuilderObject<T>, IAppBuilderParameterValueSource
  {
    #region Virtual properties
    /// <summary>
    /// The object type.
    /// </summary>
    public virtual string Type { get; set; }
    #endregion

    #region Properties
    /// <summary>
    /// The type-specific details of the value source.
    /// </summary>
    [JsonProperty( "props", Required = Required.Always )]
    public Tprops Properties { get; set; }
    #endregion

    /// <summary>
    /// Create an instance of this object by parsing a JSON string.
    /// </summary>
    /// <param name="json">A JSON string contained desired values.</param>
    /// <param name="message">An error message if parsing fails.</param>
    /// <returns>An instance of this object.</returns>
    public new T Create( string json, out string message )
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
  }
}
