/*
 * Defines visibility enums whose JSON form comes from the converter types named in their
 * JsonConverter attributes.
 */
using System.Runtime.Serialization;
using ElviDex.Newtonsoft.Json;

namespace ElviDex.SDK.PlatformBackend.DTO
{
	[JsonConverter(typeof(VisibilityEnumConverter))]
	public enum VisibilityEnum
	{
		/// <summary>
		/// Unknown is -1 and has no string value. The other numeric values are explicit and spaced
		/// (0, 5, 10), so reordering the members does not change them.
		/// </summary>
		Unknown = -1,
		[EnumMember(Value = "private")]
		Private = 0,
		[EnumMember(Value = "organization")]
		Organization = 5,
		[EnumMember(Value = "public")]
		Public = 10
	}

	[JsonConverter(typeof(VisibilityFilterEnumConverter))]
	public enum VisibilityFilterEnum
	{
		/// <summary>
		/// Here Unknown is 0, the enum's default value, and Shared appears only in this filter
		/// form.
		/// </summary>
		Unknown = 0,
		[EnumMember(Value = "private")]
		Private = 1,
		[EnumMember(Value = "organization")]
		Organization = 2,
		[EnumMember(Value = "public")]
		Public = 3,
		[EnumMember(Value = "shared")]
		Shared = 4
	}
}
