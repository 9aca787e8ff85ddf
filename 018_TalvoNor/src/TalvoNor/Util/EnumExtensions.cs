using System;
using System.Collections.Generic;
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

		/// <summary>
		/// The [EnumMember] values (or names) of every member of the enum, in their order.
		/// </summary>
		public static List<string> GetEnumMemberAttributeValues<T>() where T : struct, IConvertible
		{
			return Enum.GetValues(typeof(T)).Cast<T>().Select(v => v.GetEnumMemberValue()).ToList();
		}

		/// <summary>
		/// The member whose [EnumMember] value (or name) is the given one.
		/// </summary>
		public static T GetEnumMemberByAttributeValue<T>(string value) where T : struct, IConvertible
		{
			foreach (T member in Enum.GetValues(typeof(T)))
				if (member.GetEnumMemberValue() == value)
					return member;
			throw new ArgumentOutOfRangeException(nameof(value), value, $"No member of {typeof(T).Name} has this value.");
		}
	}
}
