/*
 * Puts a WebSocket client behind the ICommander interface so callers see one exception family and
 * typed results. The constructor builds the client and re-raises its message, error and disconnect
 * events with the commander as sender. Connect, send and dispose pass through to the client and
 * wrap any exception that is not a StargateException in one. Send also turns the raw result into
 * TResult: a JSON array or object is deserialized, and any other value is cast. A
 * StargateException from send is first mapped by its error type to a more specific subclass.
 */
using ElviDex.SDK.Stargate.Commander.Interfaces;
using ElviDex.SDK.Stargate.Client;
using ElviDex.SDK.Util;
using System;
using System.Threading.Tasks;
using ElviDex.SDK.Stargate.Client.Interfaces;
using ElviDex.SDK.Stargate.Dto;
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.SDK.Stargate.Commander
{
  public class WebSocketCommander : ICommander
  {
    private readonly IWebSocketClient client;

    public Action<ICommander, StargateMessageEvent> OnMessageReceived { get; set; }
    public Action<ICommander, StargateErrorEvent> OnError { get; set; }
    public Action<ICommander, StargateDisconnectEvent> OnDisconnect { get; set; }

    public WebSocketCommander(ClientOptionsKeepAlive keep_alive)
    {
      client = new WebSocketClient(keep_alive);
      // The lambda reads the property when the event fires, so a handler assigned after
      // construction still gets events, and an unset handler just drops them.
      client.OnMessageReceived += (sender, evt) => OnMessageReceived?.Invoke(this, evt);
      client.OnError += (sender, evt) => OnError?.Invoke(this, evt);
      client.OnDisconnect += (sender, evt) => OnDisconnect?.Invoke(this, evt);
    }

    public void Dispose()
    {
      try
      {
        client.Dispose();
      }
      catch (StargateException)
      {
        // A bare rethrow keeps the original stack and avoids wrapping a Stargate exception twice.
        throw;
      }
      catch (Exception ex)
      {
        // Unlike ConnectAsync, only the message is kept here, not the inner exception.
        throw new StargateException(ex.Message);
      }
    }

    public async Task ConnectAsync(string url)
    {
      try
      {
        await client.ConnectAsync(url);
      }
      catch (StargateException)
      {
        throw;
      }
      catch (Exception ex)
      {
        throw new StargateException(ex);
      }
    }
    
    public async Task<TResult> SendAsync<TResult, TParam>(DTO.StargateMessage<TParam> request)
    {
      try
      {
        var result = await client.SendAsync(request);

        // The check is on the exact runtime type, so only JArray and JObject go through JSON
        // deserialization.
        if (result.GetType() == typeof(JArray))
          return (result as JArray).ToObject<TResult>();
        if (result.GetType() == typeof(JObject))
          return (result as JObject).ToObject<TResult>();
        // A failed cast throws InvalidCastException, which the general catch below turns into a
        // StargateException carrying its message.
        return (TResult)result;
      }
      catch (StargateException e)
      {
        throw MapException(e);
      }
      catch (Exception ex)
      {
        throw new StargateException(ex.Message);
      }
    }
    /// <summary>
    /// Both simpler overloads route to the generic version with object as the payload type.
    /// </summary>
    public Task<TResult> SendAsync<TResult>(DTO.StargateMessage request)
    {
      return SendAsync<TResult, object>(request);
    }
    public Task<object> SendAsync(DTO.StargateMessage request)  
    {
      return SendAsync<object, object>(request);
    }
    private static Exception MapException(StargateException e)
    {
      // The error type string is compared with each enum member's serialized value; an unmatched
      // type returns the original exception unchanged.
      if (e.ErrorType == EnumExtensions.GetEnumMemberValue(StargateBackendErrorType.AuthenticationFailed))
        return new StargateAuthenticationFailedException(e.Message);
      if (e.ErrorType == EnumExtensions.GetEnumMemberValue(StargateBackendErrorType.GenericServerError))
        return new StargateGenericServerException(e.Message);
      if (e.ErrorType == EnumExtensions.GetEnumMemberValue(StargateBackendErrorType.InvalidRequestData))
        return new StargateInvalidRequestDataException(e.Message);
      if (e.ErrorType == EnumExtensions.GetEnumMemberValue(StargateBackendErrorType.InvalidTargetError))
        return new StargateInvalidTargetException(e.Message);
      if (e.ErrorType == EnumExtensions.GetEnumMemberValue(StargateBackendErrorType.NotAuthenticated))
        return new StargateNotAuthenticatedException(e.Message);
      if (e.ErrorType == EnumExtensions.GetEnumMemberValue(StargateBackendErrorType.NotAuthorized))
        return new StargateNotAuthorizedException(e.Message);
      return e;
    }
  }
}
