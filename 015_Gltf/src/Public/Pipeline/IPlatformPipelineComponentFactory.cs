using System;
using ElviDex.Common.Attributes;
using ElviDex.Public.Model;

namespace ElviDex.Public.Pipeline
{
  /// <summary>
  ///   Creates the components of the platform pipeline: contexts, data collections and results.
  /// </summary>
  public interface IPlatformPipelineComponentFactory : IPlatformPipelineDataFactory
  {
    /// <summary>
    ///   Creates a context for data of the given type.
    /// </summary>
    IPlatformPipelineDataContext CreateContext(Type type);

    /// <summary>
    ///   Creates a context for the data of a parameter or chunk.
    /// </summary>
    IPlatformPipelineDataContext CreateContext(ParamDataStructure structure, IAttributeInclusionSettings attributeInclusion, string name, Guid id, ParamTypeCodes parameterType, Type type);

    /// <summary>
    ///   Creates the result of a get operation.
    /// </summary>
    IPlatformPipelineGetResultUntyped CreateGetResult(IPlatformPipelineDataCollectionUntyped collection, PlatformPipelineGetResultEnum result);

    /// <summary>
    ///   Creates the result of a bake operation.
    /// </summary>
    IPlatformPipelineBakeResult CreateBakeResult(int numItems, string message = null);
  }
}
