using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Serialization;
using ElviDex.SDK.Util;
using System.Runtime.Serialization;

namespace ElviDex.SDK.Stargate.DTO
{
	public enum MessageTypeEnum
	{
		/// <summary>
		/// The FORWARD_MESSAGE message type.
		/// </summary>
		[EnumMember(Value = "FORWARD_MESSAGE")]
		ForwardMessage,

		/// <summary>
		/// The LIST_FRONTEND_CLIENTS message type.
		/// </summary>
		[EnumMember(Value = "LIST_FRONTEND_CLIENTS")]
		ListFrontendClients,

		/// <summary>
		/// The LIST_BACKEND_CLIENTS message type.
		/// </summary>
		[EnumMember(Value = "LIST_BACKEND_CLIENTS")]
		ListBackendClients,

		/// <summary>
		/// The REGISTER message type.
		/// </summary>
		[EnumMember(Value = "REGISTER")]
		Register,

		/// <summary>
		/// The DISCONNECT_CLIENTS message type.
		/// </summary>
		[EnumMember(Value = "DISCONNECT_CLIENTS")]
		DisconnectClients,

		/// <summary>
		/// The PING message type.
		/// </summary>
		[EnumMember(Value = "PING")]
		Ping,
	}
}
