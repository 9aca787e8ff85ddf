using ElviDex.Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviDex.SDK.Util
{
	public static class JsonUtils
	{
		/// <summary>
		/// Reads a string as the JSON string value of T (an enum by its [EnumMember] value); default(T) when it does not fit.
		/// </summary>
		public static T Parse<T>(string value)
		{
			try
			{
				return JsonConvert.DeserializeObject<T>(JsonConvert.ToString(value));
			}
			catch (JsonException)
			{
				return default;
			}
		}

		/// <summary>
		/// Converts a dictionary read with string keys to one with keys of type TKey (enums by their [EnumMember] value).
		/// </summary>
		public static Dictionary<TKey, TValue> JsonDictionaryCasting<TKey, TValue>(Dictionary<string, TValue> dictionary)
		{
			if (dictionary == null)
				return null;
			return JsonConvert.DeserializeObject<Dictionary<TKey, TValue>>(JsonConvert.SerializeObject(dictionary));
		}
	}

	public static class PathUtil
	{
		/// <summary>
		/// The folder of the assembly that declares the type.
		/// </summary>
		public static string GetAssemblyPath(System.Type type)
		{
			return System.IO.Path.GetDirectoryName(type.Assembly.Location);
		}
	}
}
