using System;
using System.Linq;
using System.Runtime.Serialization;

namespace ElviDex.SDK.Util
{
	public static class EnumExtensions
	{
		/// <summary>
		/// The value of the member's [EnumMember] attribute, or the member's name when it has none.
		/// </summary>
		public static string GetEnumMemberValue<T>(this T value) where T : struct, IConvertible
		{
			var name = value.ToString();
			var attribute = value.GetType().GetField(name)?
				.GetCustomAttributes(typeof(EnumMemberAttribute), false)
				.OfType<EnumMemberAttribute>()
				.FirstOrDefault();
			return attribute?.Value ?? name;
		}
	}
}
