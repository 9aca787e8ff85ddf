using ElviDex.Common.Container;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.SdDtf.PrimitiveConverter
{
  /// <summary>
  /// implementation for IPrimitiveConverterHelper, registered as a singleton
  /// </summary>
  public class PrimitiveConverterHelperSingleton : IPrimitiveConverterHelper, INeedsLateDependencyResolving
  {
    public IEnumerable<IPrimitiveConverter> PrimitiveConverters { get; private set; }

    /// <summary>
    /// resolves all primitive converters at late dependency resolution
    /// </summary>
    /// <param name="container"></param>
    public void ResolveLateDependencies(IIocContainer container)
    {
      PrimitiveConverters = container.ResolveAll<IPrimitiveConverter>();
    }

    public IPrimitiveConverter FindConverterFromObject(object o)
    {
      return PrimitiveConverters
        .Where(c => c.IsSupportedObject(o))
        .OrderByDescending(b => b.Priority)
        .FirstOrDefault();
    }


    public IPrimitiveConverter FindConverterFromTypeHint(ISdDtfTypeHint typeHint)
    {
      return PrimitiveConverters
        .Where(c => c.IsSupportedTypeHintName(typeHint.Name))
        .OrderByDescending(b => b.Priority)
        .FirstOrDefault();
    }

    /// <summary>
    /// Determines if a type is supported
    /// </summary>
    /// <param name="typeHint">typeHint of the data item (i.e. ["geometry", "circle"] )</param>
    /// <returns>true if type is supported, false otherwise</returns>
    public bool IsSupported(ISdDtfTypeHint typeHint)
    {
      return FindConverterFromTypeHint(typeHint) != null;
    }

    public bool IsSupportedObject(object o)
    {
      return FindConverterFromObject(o) != null;
    }

    public JToken CreateJTokenFromObject(object o)
    {
      return FindConverterFromObject(o).ToJson(o);
    }
  }
}
