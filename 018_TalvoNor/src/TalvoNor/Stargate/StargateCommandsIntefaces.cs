using ElviDex.SDK.Stargate.Dto.Commands;
using System;
using System.Threading.Tasks;

namespace ElviDex.SDK.Stargate.Commands.Interfaces
{
	/// <summary>
	/// Represents an ACK-type command.
	/// </summary>
	/// <typeparam name="Tdata">The specific command parameter type.</typeparam>
	public interface IAckReplyCommand<Tdata> : ICommand
	{
		/// <summary>
		/// Sends the command to specific Stargate client.
		/// </summary>
		/// <param name="data">The command parameter data.</param>
		/// <param name="timeout">Reply timeout in seconds.</param>
		/// <param name="clientIds">The Stargate client Ids.</param>
		/// <returns>A task.</returns>
		Task Send(Tdata data, int? timeout = null, params string[] clientIds);
		/// <summary>
		/// Sends the command to specific Stargate client.
		/// </summary>
		/// <param name="data">The command parameter data.</param>
		/// <param name="clientId">The Stargate client Id.</param>
		/// <param name="timeout">Reply timeout in seconds.</param>
		/// <returns>(Task) The command confirmation from the client.</returns>
		Task Send(Tdata data, string clientId, int? timeout = null);

		/// <summary>
		/// Gets the command handler.
		/// </summary>
		ICommandHandler<Tdata, Object> Handler { get; }
		/// <summary>
		/// Sets the command handler.
		/// </summary>
		/// <param name="handler">The command handler.</param>
		void SetHandler(ICommandHandler<Tdata, Object> handler);
		/// <summary>
		/// Sets the command handler with task returning null.
		/// </summary>
		/// <param name="handler">The task handler.</param>
		void SetHandler(Func<Tdata, Task> handler);
	}

	/// <summary>
	/// Represents an BATCH-type command.
	/// </summary>
	/// <typeparam name="Tdata">The specific command parameter type.</typeparam>
	/// <typeparam name="Treply">The specific command reply type.</typeparam>
	public interface IBatchReplyCommand<Tdata, Treply> : ICommand
	{
		/// <summary>
		/// Sends the command to specific Stargate client(s).
		/// </summary>
		/// <param name="data">The command parameter data.</param>
		/// <param name="timeout">Reply timeout in seconds.</param>
		/// <param name="clientIds">The Stargate client Ids.</param>
		/// <returns>(List) The command replies from the clients.</returns>
		Task<System.Collections.Generic.List<Treply>> Send(Tdata data, int? timeout = null, params string[] clientIds);
		/// <summary>
		/// Sends the command to specific Stargate client.
		/// </summary>
		/// <param name="data">The command parameter data.</param>
		/// <param name="clientId">The Stargate client Id.</param>
		/// <param name="timeout">Reply timeout in seconds.</param>
		/// <returns>(Task) The command replies from the client.</returns>
		Task<Treply> Send(Tdata data, string clientId, int? timeout = null);

		/// <summary>
		/// Gets the command handler.
		/// </summary>
		ICommandHandler<Tdata, Treply> Handler { get; }
		/// <summary>
		/// Sets the command handler.
		/// </summary>
		/// <param name="handler">The command handler.</param>
		void SetHandler(ICommandHandler<Tdata, Treply> handler);
		/// <summary>
		/// Sets the command handler with task returning null.
		/// </summary>
		/// <param name="handler">The task handler.</param>
		void SetHandler(Func<Tdata, Task<Treply>> handler);
	}

	/// <summary>
	/// Represents a command interface.
	/// </summary>
	public interface ICommand
	{
		/// <summary>
		/// Checks if the provided payload is supported by this command.
		/// </summary>
		/// <param name="payload">The payload.</param>
		/// <returns>(bool)</returns>
		bool IsSupported(CommandCommonPayload payload);
		/// <summary>
		/// Processes the OK-response message from the specified Stargate client.
		/// </summary>
		/// <param name="payload">The payload.</param>
		void ProcessOkReplyMessage(CommandOkReplyPayload payload);
		/// <summary>
		/// Processes the ERROR-response message from the specified Stargate client.
		/// </summary>
		/// <param name="payload">The payload.</param>
		void ProcessErrorReplyMessage(CommandErrorReplyPayload payload);
		/// <summary>
		/// Processes the command message from the specified Stargate client.
		/// </summary>
		/// <param name="payload">The payload.</param>
		Task ProcessCommandMessage(CommandRequestPayload payload);
	}

	public interface ICommandHandler<Tdata, Treply>
	{
		Task<Treply> Handle(Tdata data);
	}

	public interface ICommandRegister
	{
		Task<System.Collections.Generic.List<Treply>> RegisterCommand<Treply>(string topic, string[] client_ids, TimeSpan timeout);
		void UpdateCommand(string topic, string client_id, object data, string error_message);
		int PendingClientsCount(string topic);
		System.Collections.Generic.IEnumerable<string> PendingClients(string topic);
	}

	public interface INoReplyCommand<Tdata> : ICommand
	{
		Task Send(Tdata data, params string[] clientIds);
		Task Send(Tdata data, string clientId);

		ICommandHandler<Tdata, object> Handler { get; }
		void SetHandler(ICommandHandler<Tdata, object> handler);
		void SetHandler(Func<Tdata, Task> handler);
	}
}
