using Rhino;
using ElviDex.Public.Pipeline;

namespace ElviDex.Public.Rhino.Pipeline
{
  /// <summary>
  /// Rhino's side of the platform pipeline: picks or draws objects in Rhino and bakes objects into a document.
  /// </summary>
  public interface IRhinoPlatformPipelineHelper
  {
    IPlatformPipelineGetResultUntyped Get(IPlatformPipelineDataContext context);
    bool IsTypeSupportedForGet(IPlatformPipelineDataContext context);
    bool IsTypeSupportedForBake(IPlatformPipelineDataContext context);
    IPlatformPipelineBakeResult Bake(IPlatformPipelineDataCollectionUntyped typedCollection, IPlatformPipelineDataContext context, RhinoDoc doc);
  }
}
