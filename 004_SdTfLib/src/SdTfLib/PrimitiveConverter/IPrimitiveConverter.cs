using System.Collections.Generic;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.SdDtf.PrimitiveConverter
{
  /// <summary>
  /// Converts the value of a data item of one or more type hints between JSON and objects.
  /// </summary>
  public interface IPrimitiveConverter
  {
    IEnumerable<string> SupportedTypeHintNames { get; }
    int Priority { get; }
    object FromJson(JToken jToken);
    JToken ToJson(object obj);
    bool IsSupportedObject(object obj);
    bool IsSupportedTypeHintName(string typeHintName);
  }
}
