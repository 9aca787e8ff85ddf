using System;
using ElviDex.Public.Pipeline;

namespace CyroNor.Pipeline
{
    public class GrasshopperPlatformPipelineSingleton : IPlatformPipeline
    {
        /// <summary>
        /// Unique identifier for client
        /// </summary>
        public string ClientId => "E3F8FF7E-AA8B-4968-A0F7-DF8E1DACDC79";

        /// <summary>
        /// Client name
        /// </summary>
        public string ClientName => "Grasshopper";

        /// <summary>
        /// Platform pipeline component factory
        /// </summary>
        public IPlatformPipelineComponentFactory ComponentFactory =>
            throw new NotImplementedException();

        /// <summary>
        /// Platform pipeline help url
        /// </summary>
        public string HelpUrl => throw new NotImplementedException();

        /// <summary>
        /// Bakes the provided collection of untyped data into the host application.
        /// </summary>
        /// <param name="untypedCollection">The collection of untyped data (keys with list of objects). Usually retrieved with <see cref="IPlatformPipelineGetResultUntyped.UntypedDataCollection"/>.</param>
        /// <param name="context">The data context to be used (e.g. for storing user data)</param>
        /// <returns>Result of baking operation (keys with list of objects)</returns>
        public IPlatformPipelineBakeResult Bake(
            IPlatformPipelineDataCollectionUntyped untypedCollection,
            IPlatformPipelineDataContext context)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Bakes the provided collection of typed data into the host application.
        /// </summary>
        /// <typeparam name="T">Data type to get</typeparam>
        /// <param name="typedCollection">The collection of typed data (keys with list of objects of the same type). Usually retrieved with <see cref="IPlatformPipelineGetResultGeneric{T}.DataCollection"/>.</param>
        /// <param name="context">The data context to be used (e.g. for storing user data)</param>
        /// <returns>Result of baking operation (keys with list of objects of the same type)</returns>
        public IPlatformPipelineBakeResult Bake<T>(IPlatformPipelineDataCollectionGeneric<T> typedCollection, IPlatformPipelineDataContext context = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the untyped data from the host application.
        /// </summary>
        /// <param name="context">The data context to be used (e.g. for retrieving user data)</param>
        /// <returns>The data retrieved from the host</returns>
        public IPlatformPipelineGetResultUntyped Get(IPlatformPipelineDataContext context)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the typed data from the host application.
        /// </summary>
        /// <typeparam name="T">Data type to get</typeparam>
        /// <param name="context">The data context to be used (e.g. for retrieving user data)</param>
        /// <returns>The typed data retrieved from the host</returns>
        public IPlatformPipelineGetResultGeneric<T> Get<T>(IPlatformPipelineDataContext context)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Checks whether the provided context data can be fully converted to the host
        /// application format. Returns false if one or more of the specified keys does not
        /// allow for conversion
        /// </summary>
        /// <param name="context">Context to be tested</param>
        /// <returns></returns>
        public bool IsTypeSupportedForBake(IPlatformPipelineDataContext context)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Checks whether the specified type can be fully converted to the host
        /// application format.
        /// </summary>
        /// <param name="context">Context to be tested</param>
        /// <returns></returns>
        public bool IsTypeSupportedForBake<T>(IPlatformPipelineDataContext context = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Checks whether the provided context data can be fully converted to the host
        /// application format. Returns false if one or more of the specified keys does not
        /// allow for conversion
        /// </summary>
        /// <param name="context">Context to be tested</param>
        /// <returns></returns>
        public bool IsTypeSupportedForGet(IPlatformPipelineDataContext context)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Checks whether the specified type can be fully converted to the host
        /// application format.
        /// </summary>
        /// <param name="context">Context to be tested</param>
        /// <returns></returns>
        public bool IsTypeSupportedForGet<T>(IPlatformPipelineDataContext context = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Prints the provided message into the host's notification area
        /// </summary>
        /// <param name="message"></param>
        /// <returns>true for successful printing. false for any potential issue (e.g. the output area is not available)</returns>
        public bool PrintMessage(string message)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Check whether the client application is available
        /// </summary>
        /// <param name="message">Error message returned in case the client is not installed</param>
        /// <returns>true if installed, false otherwise</returns>
        public bool IsPipelineClientInstalled(out string message)
        {
            message = null;
            return true;
        }

        /// <summary>
        /// Check whether the client application is running
        /// </summary>
        /// <param name="message">Error message returned in case the client is not running</param>
        /// <returns>true if running, false otherwise</returns>
        public bool IsPipelineClientRunning(out string message)
        {
            message = null;
            return true;
        }

        /// <summary>
        /// Check whether the client application is ready for Bake and Get
        /// </summary>
        /// <param name="message">Error message returned in case the client is not ready</param>
        /// <returns>true if ready, false otherwise</returns>
        public bool IsPipelineClientReadyForGetAndBake(out string message)
        {
            message = null;
            return true;
        }
    }
}
