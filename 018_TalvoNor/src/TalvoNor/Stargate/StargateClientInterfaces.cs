/*
 * Declares two disposable socket abstractions that report their lifecycle and incoming data
 * through settable callback properties rather than events. Every callback receives the socket
 * itself as its first argument.
 */
using ElviDex.SDK.Stargate.DTO;
using System;
using System.Threading.Tasks;

namespace ElviDex.SDK.Stargate.Client.Interfaces
{
	public interface IStargateWebSocket : IDisposable
	{
		Action<IStargateWebSocket> OnOpen { get; set; }
		Action<IStargateWebSocket> OnClose { get; set; }
		Action<IStargateWebSocket> OnDisconnect { get; set; }
		Action<IStargateWebSocket, StargateErrorEvent> OnError { get; set; }
		Action<IStargateWebSocket, string> OnMessage { get; set; }

		Task ConnectAsync(string uri);
		Task SendAsync(string message);
	}

	/// <summary>
	/// Unlike the socket above, the message, error and disconnect callbacks here receive typed
	/// event objects, and each send returns a task of object.
	/// </summary>
	public interface IWebSocketClient: IDisposable
	{
		Action<IWebSocketClient, StargateMessageEvent> OnMessageReceived { get; set; }
		Action<IWebSocketClient, StargateErrorEvent> OnError { get; set; }
		Action<IWebSocketClient, StargateDisconnectEvent> OnDisconnect { get; set; }

		Task ConnectAsync(string url);
		Task<object> SendAsync(StargateMessage message);
		/// <summary>
		/// This generic overload is for messages that carry a typed parameter.
		/// </summary>
		Task<object> SendAsync<TParam>(StargateMessage<TParam> message);
	}
}
