/*
 * Finds the primitive converter for an object or a type hint and turns supported objects into
 * JSON; the asset builder asks it after the system primitive check.
 */
using System.Collections.Generic;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.SdDtf.PrimitiveConverter
{
  public interface IPrimitiveConverterHelper
  {
    IEnumerable<IPrimitiveConverter> PrimitiveConverters { get; }
    IPrimitiveConverter FindConverterFromObject(object o);
    IPrimitiveConverter FindConverterFromTypeHint(ISdDtfTypeHint typeHint);
    bool IsSupported(ISdDtfTypeHint typeHint);
    bool IsSupportedObject(object o);
    JToken CreateJTokenFromObject(object o);
  }
}
