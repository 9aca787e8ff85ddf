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
		/// The folder the assembly that declares the type was loaded from (its original folder when the host shadow-copies it).
		/// </summary>
		public static string GetAssemblyPath(System.Type type)
		{
			var assembly = type.Assembly;
			var codeBase = assembly.CodeBase;
			var path = !string.IsNullOrEmpty(codeBase) && System.Uri.TryCreate(codeBase, System.UriKind.Absolute, out var uri) && uri.IsFile
				? uri.LocalPath
				: assembly.Location;
			return System.IO.Path.GetDirectoryName(path);
		}
	}
}
