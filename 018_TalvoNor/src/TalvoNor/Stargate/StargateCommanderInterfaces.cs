using ElviDex.SDK.Stargate.Client.Interfaces;
using ElviDex.SDK.Stargate.DTO;
using System;
using System.Threading.Tasks;

namespace ElviDex.SDK.Stargate.Commander.Interfaces
{
	/// <summary>
	/// Represents a commander interface for communicating with a elvidex stargate backend service.
	/// </summary>
	public interface ICommander: IDisposable
	{
		/// <summary>
		/// Callback for when a backend message is received.
		/// </summary>
		Action<ICommander, StargateMessageEvent> OnMessageReceived { get; set; }
		/// <summary>
		/// Callback for when an error occurs.
		/// </summary>
		Action<ICommander, StargateErrorEvent> OnError { get; set; }
		/// <summary>
		/// Callback for when a disconnect message is received.
		/// </summary>
		Action<ICommander, StargateDisconnectEvent> OnDisconnect { get; set; }

		/// <summary>
		/// Asynchronously establishes a connection to the elvidex stargate backend service.
		/// </summary>
		Task ConnectAsync(string url);
		/// <summary>
		/// Sends a typed asynchronous request to the elvidex stargate backend service.
		/// </summary>
		/// <typeparam name="TResult">The type of the reply expected from the service.</typeparam>
		/// <typeparam name="TParam">The type of the payload part of the request message.</typeparam>
		/// <param name="request">The request message.</param>
		/// <returns>A task with the reply from the service as specific type.</returns>
		Task<TResult> SendAsync<TResult, TParam>(StargateMessage<TParam> request);
		/// <summary>
		/// Sends a typed asynchronous request to the elvidex stargate backend service.
		/// </summary>
		/// <typeparam name="TResult">The type of the reply expected from the service.</typeparam>
		/// <param name="request">The request message.</param>
		/// <returns>A task with the reply from the service as specific type.</returns>
		Task<TResult> SendAsync<TResult>(StargateMessage request);
		/// <summary>
		/// Sends an asynchronous request to the elvidex stargate backend service.
		/// </summary>
		/// <param name="request">The request message.</param>
		/// <returns>A task with the reply from the service.</returns>
		Task<object> SendAsync(StargateMessage request);
	}
}
