using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Linq;

namespace DalraDor.Models.AppBuilder
{
  /// <summary>
  /// Base interface for all objects that can be converted to a JSON object
  /// </summary>
  /// <typeparam name="T">The type of the object</typeparam>
  public interface IAppBuilderObject<T> : IAppBuilderObjectUntyped
  {
    /// <summary>
    /// Create an object from a JSON string
    /// </summary>
    /// <param name="json">The JSON string</param>
    /// <param name="message">An error message if the object could not be created</param>
    /// <returns>The object</returns>
    T Create(string json, out string message);
  }

  /// <summary>
  /// Untyped base interface for all objects that can be converted to a JSON object
  /// </summary>
  public interface IAppBuilderObjectUntyped
  {
    /// <summary>
    /// Convert the object to a JObject
    /// </summary>
    /// <returns>The JObject</returns>
    JObject ToJObject();

    /// <summary>
    /// Convert the object to a JSON string
    /// </summary>
    /// <returns>The JSON string (unindented)</returns>
    string ToJsonString();

    /// <summary>
    /// Convert the object to a JSON string
    /// </summary>
    /// <returns>The JSON string (indented)</returns>
    string ToFormattedJsonString();

    /// <summary>
    /// Name of the object type
    /// </summary>
    string AppBuilderTypeName { get; }

    /// <summary>
    /// NickName of the object type
    /// </summary>
    string AppBuilderTypeNickName { get; }

    /// <summary>
    /// Description of the object type
    /// </summary>
    string AppBuilderTypeDescription { get; }
  }
}
