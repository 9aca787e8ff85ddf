using ElviDex.Common.Container;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.Stargate.Client.Interfaces;
using ElviDex.SDK.Stargate.Commands.Interfaces;
using ElviDex.SDK.Stargate.DTO;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElviDex.SDK.Stargate
{
	/// <summary>
	/// Stargate client interface.
	/// This interface is used to interact with the Stargate server.
	/// Two methods must be implemented by the client:
	/// <see cref="InitAsync"/> and <see cref="RegisterAsync(string, string, string, string, string)"/>.
	/// </summary>
	public interface IStargateClient : IDisposable
	{
		/// <summary>
		/// Get the authentication client.
		/// </summary>
		public IAuthenticationClient AuthenticationClient { get; }
		/// <summary>
		/// Called when a message is received from the Stargate server.
		/// </summary>
		Action<IStargateClient, StargateMessageEvent> OnMessageReceived { get; set; }
		/// <summary>
		/// Called when an error occurs.
		/// </summary>
		Action<IStargateClient, StargateErrorEvent> OnError { get; set; }
		/// <summary>
		/// Called when the client gets disconnected.
		/// </summary>
		Action<IStargateClient, StargateDisconnectEvent> OnDisconnect { get; set; }
		/// <summary>
		/// Initialize the client.
		/// </summary>
		Task InitAsync();
		/// <summary>
		/// Register the client with the Stargate server.
		/// </summary>
		/// <param name="client_name">The client name.</param>
		/// <param name="client_version">The client version.</param>
		/// <param name="host_os">The host operating system.</param>
		/// <param name="host_name">The host name.</param>
		/// <param name="host_user">The host user.</param>
		/// <returns>The registration response.</returns>
		Task<RegisterResponse> RegisterAsync(string client_name, string client_version, string host_os, string host_name, string host_user);
		/// <summary>
		/// The commands. 
		/// </summary>
		List<ICommand> Commands { get; }
		/// <summary>
		/// Add a command to the client.
		/// </summary>
		/// <param name="command">The command.</param>
		void AddCommand(ICommand command);
		/// <summary>
		/// Add a command to the client.
		/// </summary>
		/// <typeparam name="Tcommand">The command.</typeparam>
		/// <param name="container">The command container.</param>
		void AddCommand<Tcommand>(IIocContainer container) where Tcommand : ICommand;
		/// <summary>
		/// The command register.
		/// </summary>
		ICommandRegister CommandRegister { get; }

		/// <summary>
		/// List the frontend clients.
		/// </summary>
		/// <returns>A list of frontend clients.</returns>
		Task<IEnumerable<ClientModel>> ListFrontendClients();
		/// <summary>
		/// List the backend clients.
		/// </summary>
		/// <returns>A list of backend clients.</returns>
		Task<IEnumerable<ClientModel>> ListBackendClients();
		/// <summary>
		/// Forward a message to the Stargate server.
		/// </summary>
		/// <param name="payload">The payload.</param>
		/// <param name="clients">The client models.</param>
		/// <returns>The task.</returns>
		Task ForwardMessage(object payload, params ClientModel[] clients);
		/// <summary>
		/// Forward a message to the Stargate server.
		/// </summary>
		/// <param name="payload">The payload.</param>
		/// <param name="client_ids">The client Ids.</param>
		Task ForwardMessage(object payload, params string[] client_ids);
		/// <summary>
		/// Disconnect clients.
		/// </summary>
		/// <param name="clients">The client models.</param>
		Task DisconnectClients(params ClientModel[] clients);
		/// <summary>
		/// Disconnect clients.
		/// </summary>
		/// <param name="ids">The client Ids.</param>
		Task DisconnectClients(params string[] ids);
	}
}
