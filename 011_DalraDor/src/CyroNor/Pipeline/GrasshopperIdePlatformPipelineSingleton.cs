/*
 * Presents a pipeline client with a fixed identity whose install, running and readiness checks all
 * report success with no message. Every data operation, type-support query and message print
 * throws NotSupportedException, as do the component factory and help URL properties. A caller can
 * therefore see this client as available, but any attempt to move data through it fails.
 */
using System;
using ElviDex.Public.Pipeline;

namespace CyroNor.Pipeline
{
  public class GrasshopperIdePlatformPipelineSingleton : IPlatformPipeline
  {
    /// <summary>
    /// Returns the same fixed identifier string on every read and for every instance.
    /// </summary>
    public string ClientId => "5D256977-E5B8-4ED0-921D-EECF8A494B07";

    public string ClientName => "Grasshopper IDE";

    /// <summary>
    /// Throws on read, so even inspecting this property, not just using the factory, raises
    /// NotSupportedException.
    /// </summary>
    public IPlatformPipelineComponentFactory ComponentFactory => throw new NotSupportedException();

    public string HelpUrl => throw new NotSupportedException();

    public IPlatformPipelineBakeResult Bake( IPlatformPipelineDataCollectionUntyped untypedCollection, IPlatformPipelineDataContext context )
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// The optional null context has no effect, because the body throws before using any argument.
    /// </summary>
    public IPlatformPipelineBakeResult Bake<T>( IPlatformPipelineDataCollectionGeneric<T> typedCollection, IPlatformPipelineDataContext context = null )
    {
      throw new NotSupportedException();
    }

    public IPlatformPipelineGetResultUntyped Get( IPlatformPipelineDataContext context )
    {
      throw new NotSupportedException();
    }

    public IPlatformPipelineGetResultGeneric<T> Get<T>( IPlatformPipelineDataContext context )
    {
      throw new NotSupportedException();
    }

    public bool IsTypeSupportedForBake( IPlatformPipelineDataContext context )
    {
      throw new NotSupportedException();
    }

    public bool IsTypeSupportedForBake<T>( IPlatformPipelineDataContext context = null )
    {
      throw new NotSupportedException();
    }

    public bool IsTypeSupportedForGet( IPlatformPipelineDataContext context )
    {
      throw new NotSupportedException();
    }

    public bool IsTypeSupportedForGet<T>( IPlatformPipelineDataContext context = null )
    {
      throw new NotSupportedException();
    }

    public bool PrintMessage( string message )
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// The out parameter must be assigned before returning; null together with true means there is
    /// nothing to report.
    /// </summary>
    public bool IsPipelineClientInstalled( out string message )
    {
      message = null;
      return true;
    }

    public bool IsPipelineClientRunning( out string message )
    {
      message = null;
      return true;
    }

    /// <summary>
    /// Returns true even though Get and Bake throw, so a caller that checks readiness first still
    /// gets NotSupportedException on the call itself.
    /// </summary>
    public bool IsPipelineClientReadyForGetAndBake( out string message )
    {
      message = null;
      return true;
    }

  }
}
