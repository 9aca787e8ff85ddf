/*
 * Defines enumerations for command results and response kinds. The EnumMember attributes give each
 * member the string it maps to in serialized form, and the matching values in most of the result
 * enums are lowercase.
 */
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Serialization;
using ElviDex.SDK.Util;
using System.Runtime.Serialization;

namespace ElviDex.SDK.Stargate.Dto.Commands
{
	public enum ExportFileResultEnum
	{
		[EnumMember(Value = "success")]
		Success,
		[EnumMember(Value = "cancel")]
		Cancel,
		[EnumMember(Value = "nothing")]
		Nothing,
		[EnumMember(Value = "failure")]
		Failure
	}

	public enum BakeDataResultEnum
	{
		[EnumMember(Value = "success")]
		Success,
		[EnumMember(Value = "cancel")]
		Cancel,
		[EnumMember(Value = "nothing")]
		Nothing,
		[EnumMember(Value = "failure")]
		Failure
	}

	/// <summary>
	/// This enum has only success and failure members, with no cancel or nothing outcome.
	/// </summary>
	public enum PrepareModelResultEnum
	{
		[EnumMember(Value = "success")]
		Success,
		[EnumMember(Value = "failure")]
		Failure
	}

	public enum GetDataResultEnum
	{
		[EnumMember(Value = "success")]
		Success,
		[EnumMember(Value = "cancel")]
		Cancel,
		[EnumMember(Value = "nothing")]
		Nothing,
		[EnumMember(Value = "failure")]
		Failure,
		/// <summary>
		/// Unknown has no EnumMember value, so unlike the other members it has no declared string
		/// form.
		/// </summary>
		Unknown
	}

	/// <summary>
	/// The response kinds use uppercase strings (ACK, BATCH, REPLY), unlike the lowercase result
	/// strings.
	/// </summary>
	public enum CommandResponseType
	{
		[EnumMember(Value = "ACK")]
		Ack,
		[EnumMember(Value = "BATCH")]
		Batch,
		[EnumMember(Value = "REPLY")]
		Reply
	}
}
