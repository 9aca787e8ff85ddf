/*
 * Connects the platform-neutral pipeline interface to Rhino by passing bake, get and type-support
 * queries to an injected helper. Each generic overload first gives the data context a type taken
 * from T, then calls the matching untyped overload, which hands the call to the helper. Bake also
 * passes the Rhino document that is active at call time. Messages are written to the Rhino command
 * line, and the three client-status checks return true with a null message.
 */
using Rhino;
using ElviDex.Public.Pipeline;
using System;

namespace ElviDex.Public.Rhino.Pipeline
{
  public class RhinoPlatformPipelineSingleton : IPlatformPipeline
  {
    private IRhinoPlatformPipelineHelper PlatformPipelineHelper;

    public string ClientName => "Rhino";

    public RhinoPlatformPipelineSingleton(IRhinoPlatformPipelineHelper helper, IPlatformPipelineComponentFactory platformPipelineComponentFactory)
    {
      PlatformPipelineHelper = helper;
      ComponentFactory = platformPipelineComponentFactory;
    }
    public string ClientId => "DFDCE6AA-339B-4FBC-A5B6-F57F69BB40B7";
    public IPlatformPipelineComponentFactory ComponentFactory { get; }
    public string HelpUrl => throw new NotImplementedException();

    public IPlatformPipelineBakeResult Bake(IPlatformPipelineDataCollectionUntyped untypedCollection, IPlatformPipelineDataContext context)
    {
      // The document is read on every call, so a bake goes to whichever document is active when it
      // runs.
      RhinoDoc m_doc = RhinoDoc.ActiveDoc;
      return PlatformPipelineHelper.Bake(untypedCollection, context, m_doc);
    }

    public IPlatformPipelineBakeResult Bake<T>(IPlatformPipelineDataCollectionGeneric<T> typedCollection, IPlatformPipelineDataContext context)
    {
      EnsureContext<T>(ref context);
      // The typed collection is converted so that a single untyped path reaches the helper.
      return Bake(typedCollection.CastToUntyped(), context);
    }

    public IPlatformPipelineGetResultUntyped Get(IPlatformPipelineDataContext context)
    {
      return PlatformPipelineHelper.Get(context);
    }

    public IPlatformPipelineGetResultGeneric<T> Get<T>(IPlatformPipelineDataContext context)
    {
      EnsureContext<T>(ref context);
      var untypedResult = Get(context);
      // If the untyped result cannot be converted to T, an ArgumentException naming T is thrown
      // instead of returning null.
      if (untypedResult.TryCastTo<T>(out var result))
        return result;
      throw new ArgumentException("Could not cast result to " + typeof(T).Name);
    }

    public bool IsTypeSupportedForBake(IPlatformPipelineDataContext context)
    {
      return PlatformPipelineHelper.IsTypeSupportedForBake(context);
    }

    public bool IsTypeSupportedForBake<T>(IPlatformPipelineDataContext context)
    {
      EnsureContext<T>(ref context);
      return IsTypeSupportedForBake(context);
    }

    public bool IsTypeSupportedForGet(IPlatformPipelineDataContext context)
    {
      return PlatformPipelineHelper.IsTypeSupportedForGet(context);
    }

    public bool IsTypeSupportedForGet<T>(IPlatformPipelineDataContext context)
    {
      EnsureContext<T>(ref context);
      return IsTypeSupportedForGet(context);
    }

    public bool PrintMessage(string message)
    {
      RhinoApp.WriteLine(message);
      return true;
    }

    /// <summary>
    /// The context is passed by ref so that the caller gets the context created here. For example,
    /// Get&lt;T&gt;(null) runs on a new context built for typeof(T). An existing context keeps any
    /// type it already has, because SetTypeIfNull only fills an empty one.
    /// </summary>
    private void EnsureContext<T>(ref IPlatformPipelineDataContext context)
    {
      if (context == null)
      {
        context = ComponentFactory.CreateContext(typeof(T));
        return;
      }
      context.SetTypeIfNull(typeof(T));
    }

    public bool IsPipelineClientInstalled(out string message)
    {
      message = null;
      return true;
    }

    public bool IsPipelineClientRunning(out string message)
    {
      message = null;
      return true;
    }

    public bool IsPipelineClientReadyForGetAndBake(out string message)
    {
      message = null;
      return true;
    }
  }
}
