using System.Collections.Generic;
using ElviDex.Common.Attributes;

namespace ElviDex.Public.Pipeline
{
  /// <summary>
  ///   Objects of any type, each with its attributes, moved through the platform pipeline.
  /// </summary>
  public interface IPlatformPipelineDataCollectionUntyped : IEnumerable<IHyperObject>
  {
    void Add(object value, ISdObjectAttributes attributes);
  }
}
