using System.Runtime.Serialization;

namespace ElviDex.SDK.Stargate.Dto
{
	/// <summary>
	/// Error types.
	/// </summary>
	public enum StargateBackendErrorType
	{
		/// <summary>
		/// The authentication failed.
		/// Given credentials do not match the ones in the Stargate server.
		/// </summary>
		[EnumMember(Value = "AuthenticationFailed")]
		AuthenticationFailed,

		/// <summary>
		/// An internal error occurred on the Stargate server.
		/// </summary>
		[EnumMember(Value = "GenericInternal")]
		GenericServerError,

		/// <summary>
		/// The request data are invalid.
		/// </summary>
		[EnumMember(Value = "InvalidRequestData")]
		InvalidRequestData,

		/// <summary>
		/// The target client is not found (forwarding message to invalid backend).
		/// </summary>
		[EnumMember(Value = "TargetClientNotFound")]
		InvalidTargetError,

		/// <summary>
		/// The client is not authenticated (not yet).
		/// </summary>
		[EnumMember(Value = "NotAuthenticated")]
		NotAuthenticated,

		/// <summary>
		/// The client is not authorized (authenticated already but it does not have permissions to perform the requested operation).
		/// </summary>
		[EnumMember(Value = "NotAuthorized")]
		NotAuthorized,
	}

	/// <summary>
	/// Error types.
	/// </summary>
	public enum StargateCoreErrorType
	{
		/// <summary>
		/// An error not recognized back there.
		/// </summary>
		[EnumMember(Value = "GenericClient")]
		GenericClientError,

		/// <summary>
		/// The Stargate service is down or unavailable.
		/// </summary>
		[EnumMember(Value = "ServiceUnavailable")]
		ServiceUnavailable,
	}

	/// <summary>
	/// Error types.
	/// </summary>
	public enum StargateCommandErrorType
	{
		/// <summary>
		/// An error not recognized back there.
		/// </summary>
		[EnumMember(Value = "CommandClientError")]
		CommandClientError,

		/// <summary>
		/// An error not recognized back there.
		/// </summary>
		[EnumMember(Value = "CommandTimeoutError")]
		CommandTimeoutError,

		/// <summary>
		/// An error not recognized back there.
		/// </summary>
		[EnumMember(Value = "InvalidCommandPayload")]
		InvalidCommandPayload,
	}
}
