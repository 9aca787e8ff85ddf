/*
 * Builds the objects a pipeline run passes around: data contexts, typed and untyped data
 * collections, get results and bake results. Each method returns a new instance of an internal
 * class, so callers outside this library work only through the interfaces. The injected common
 * components factory is used only to give the short context method its attribute inclusion
 * settings.
 */
using System;
using ElviDex.Common;
using ElviDex.Common.Attributes;
using ElviDex.Public.Model;

namespace ElviDex.Public.Pipeline
{
    /// <summary>
    /// Creates the contexts, data collections and results the platform pipelines of the hosts work with.
    /// </summary>
    public class PlatformPipelineComponentFactory : IPlatformPipelineComponentFactory
    {
        public PlatformPipelineComponentFactory(ISdCommonComponentsFactory sdCommonComponentsFactory)
        {
            SdCommonComponentsFactory = sdCommonComponentsFactory;
        }

        private ISdCommonComponentsFactory SdCommonComponentsFactory { get; }

        /// <summary>
        /// A context for data of the given type, with the default attribute inclusion settings.
        /// </summary>
        public IPlatformPipelineDataContext CreateContext(Type type)
        {
            // Everything except the type falls back to a default: unknown structure and parameter
            // type, no name, an empty Guid, and new inclusion settings from the common factory.
            return new PlatformPipelineDataContext(ParamDataStructure.Unknown, SdCommonComponentsFactory.CreateAttributeInclusionSettings(), null, Guid.Empty, ParamTypeCodes.Unknown, type);
        }

        public IPlatformPipelineDataContext CreateContext(ParamDataStructure structure, IAttributeInclusionSettings attributeInclusion, string name, Guid id, ParamTypeCodes parameterType, Type type)
        {
            return new PlatformPipelineDataContext(structure, attributeInclusion, name, id, parameterType, type);
        }

        public IPlatformPipelineDataCollectionGeneric<T> CreatePlatformPipelineDataCollectionGeneric<T>()
        {
            return new PlatformPipelineDataCollectionGeneric<T>();
        }

        public IPlatformPipelineDataCollectionUntyped CreatePlatformPipelineDataCollectionUntyped()
        {
            return new PlatformPipelineDataCollectionUntyped();
        }

        /// <summary>
        /// The collection is stored by reference, so items added to it later show up in the result.
        /// </summary>
        public IPlatformPipelineGetResultUntyped CreateGetResult(IPlatformPipelineDataCollectionUntyped collection, PlatformPipelineGetResultEnum result)
        {
            return new PlatformPipelineGetResultUntyped(collection, result);
        }

        public IPlatformPipelineBakeResult CreateBakeResult(int numItems, string message = null)
        {
            return new PlatformPipelineBakeResult(numItems, message);
        }
    }
}
