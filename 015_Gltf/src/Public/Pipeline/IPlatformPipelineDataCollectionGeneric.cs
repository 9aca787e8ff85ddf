using System.Collections.Generic;
using ElviDex.Common.Attributes;

namespace ElviDex.Public.Pipeline
{
  /// <summary>
  ///   Objects of type <typeparamref name="T"/>, each with its attributes, moved through the platform pipeline.
  /// </summary>
  public interface IPlatformPipelineDataCollectionGeneric<T> : IEnumerable<IHyperObject>
  {
    void Add(T value, ISdObjectAttributes attributes);

    /// <summary>
    ///   The same objects in an untyped collection.
    /// </summary>
    IPlatformPipelineDataCollectionUntyped CastToUntyped();
  }
}
